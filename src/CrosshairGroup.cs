/*
 * Builds and places an on-screen crosshair from two GUITexture prefabs. A square holder is
 * positioned by screen percentage and sized in inches, and a crosshair square sits against one of
 * the holder's top corners. Create sets both pixel insets and then calls ResetCrosshair. Move,
 * ResizeHolder and ResizeCrosshair change the holder or the crosshair and call ResetCrosshair
 * again so the crosshair follows. crosshairPos chooses the side.
 */
using UnityEngine;
using System;

using static DevDebug;


public class CrosshairGroup
{
	public GUITexture holder;
	public GUITexture crosshair;

	public CROSSHAIR_POS crosshairPos;

	private CrosshairGroup()
	{ }

	/// <summary>
	/// relHolderPos is a percentage of the screen and holderSize is in inches; crosshairSize is in
	/// pixels. Example: on a 1920x1080 screen at 96 dpi, position (50, 50) and size 0.5 give a
	/// 48-pixel holder with its inset origin at (936, 516). Logs and returns null when a prefab or
	/// its GUITexture is missing.
	/// </summary>
	public static CrosshairGroup Create(Vector2 relHolderPos, float holderSize, int crosshairSize, CROSSHAIR_POS crosshairPos)
	{
		CrosshairGroup result = new CrosshairGroup();

		if (result == null)
		{
			Log("ERROR: Out of memory.");
			return null;
		}

		GameObject tempHolder = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/CrosshairHolderPrefab"));

		if (tempHolder == null)
		{
			Log("ERROR: Failed to load prefab 'Prefabs/CrosshairHolderPrefab'.");
			return null;
		}

		result.holder = tempHolder.GetComponent<GUITexture>();

		if (result.holder == null)
		{
			Log("ERROR: Component 'GUITexture' not found.");
			return null;
		}

		GameObject tempCrosshair = UnityEngine.Object.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/CrosshairPrefab"));

		if (tempCrosshair == null)
		{
			Log("ERROR: Failed to load prefab 'Prefabs/CrosshairPrefab'.");
			return null;
		}

		result.crosshair = tempCrosshair.GetComponent<GUITexture>();

		if (result.crosshair == null)
		{
			Log("ERROR: Component 'GUITexture' not found.");
			return null;
		}

		result.crosshairPos = crosshairPos;

		// positioning
		{
			float relFinalX = Screen.width * relHolderPos.x / 100;
			float relFinalY = Screen.height * relHolderPos.y / 100;

			// unit for holder's pixel inset
			Rect insetX_Y_Width_Height = new Rect();

			float absHolderSize;

			// Screen.dpi is 0 when the device cannot report it, so the setting's default is used
			// instead.
			if (Screen.dpi != 0)
			{
				absHolderSize = Mathf.Floor(holderSize * Screen.dpi);
				insetX_Y_Width_Height.height = absHolderSize;
				insetX_Y_Width_Height.width = absHolderSize;
			}
			else
			{
				absHolderSize = Mathf.Floor(holderSize * Settings.defaultDPI); // 120 ppi is anyways the mos coomon
				insetX_Y_Width_Height.height = absHolderSize;
				insetX_Y_Width_Height.width = absHolderSize;
			}

			insetX_Y_Width_Height.x = relFinalX - (insetX_Y_Width_Height.width / 2f);
			insetX_Y_Width_Height.y = relFinalY - (insetX_Y_Width_Height.height / 2f);

			result.holder.pixelInset = insetX_Y_Width_Height;
		}

		// set crosshair
		{
			Rect insetX_Y_Width_Height = new Rect();

			float size = crosshairSize;

			insetX_Y_Width_Height.height = size;
			insetX_Y_Width_Height.width = size;

			result.crosshair.pixelInset = insetX_Y_Width_Height;
		}

		result.ResetCrosshair();

		return result;
	}

	/// <summary>
	/// Uses the holder size, crosshair size and side stored in Settings.
	/// </summary>
	public static CrosshairGroup Create(Vector2 relHolderPos)
	{
		return Create(relHolderPos, Settings.holderSize, Settings.crosshairSize, Settings.crosshairPos);
	}

	/// <summary>
	/// Centres the holder at a new screen percentage and keeps its size.
	/// </summary>
	public void Move(Vector2 relHolderPos)
	{
		float relFinalX = Screen.width * relHolderPos.x / 100f;
		float relFinalY = Screen.height * relHolderPos.y / 100f;

		Rect insetX_Y_Width_Height = holder.pixelInset;

		insetX_Y_Width_Height.x = relFinalX - (insetX_Y_Width_Height.width / 2f);
		insetX_Y_Width_Height.y = relFinalY - (insetX_Y_Width_Height.height / 2f);

		holder.pixelInset = insetX_Y_Width_Height;

		ResetCrosshair();
	}

	/// <summary>
	/// Example: a 48-pixel holder centred at (960, 540), resized to 1 inch at 96 dpi, becomes 96
	/// pixels with its origin at (912, 492).
	/// </summary>
	public void ResizeHolder(float holderSize)
	{
		Rect insetX_Y_Width_Height = holder.pixelInset;
		Vector2 center = insetX_Y_Width_Height.center;

		float size;
		if (Screen.dpi != 0)
		{
			size = Mathf.Floor(holderSize * Screen.dpi);
			insetX_Y_Width_Height.height = size;
			insetX_Y_Width_Height.width = size;
		}
		else
		{
			size = Mathf.Floor(holderSize * Settings.defaultDPI);
			insetX_Y_Width_Height.height = size;
			insetX_Y_Width_Height.width = size;
		}

		// The holder keeps its centre.
		insetX_Y_Width_Height.x = center.x - (size / 2f);
		insetX_Y_Width_Height.y = center.y - (size / 2f);

		holder.pixelInset = insetX_Y_Width_Height;

		ResetCrosshair();
	}

	// crosshairSize in (px)
	public void ResizeCrosshair(int crosshairSize)
	{
		Rect insetX_Y_Width_Height = crosshair.pixelInset;

		insetX_Y_Width_Height.width = insetX_Y_Width_Height.height = crosshairSize;
		crosshair.pixelInset = insetX_Y_Width_Height;

		ResetCrosshair();
	}

	/// <summary>
	/// With RIGHT, the crosshair's left edge meets the holder's right edge; otherwise its right
	/// edge meets the holder's left edge. Both sit at the holder's top edge. Example: a holder at x
	/// 936 and 48 wide, with a crosshair 16 wide, puts the crosshair at x 984 for RIGHT and 920
	/// otherwise.
	/// </summary>
	public void ResetCrosshair()
	{
		Rect insetX_Y_Width_Height = crosshair.pixelInset;

		if (crosshairPos == CROSSHAIR_POS.RIGHT)
		{
			insetX_Y_Width_Height.x = holder.pixelInset.x + holder.pixelInset.width;
		}
		else
		{
			insetX_Y_Width_Height.x = holder.pixelInset.x - crosshair.pixelInset.width;
		}

		insetX_Y_Width_Height.y = holder.pixelInset.y + holder.pixelInset.height;
		crosshair.pixelInset = insetX_Y_Width_Height;
	}

	/// <summary>
	/// Moves the crosshair only when the side actually changes.
	/// </summary>
	public void SetCrosshairPos(CROSSHAIR_POS pos)
	{
		if (crosshairPos != pos)
		{
			crosshairPos = pos;
			ResetCrosshair();
		}
	}

	public void Show()
	{
		holder.enabled = crosshair.enabled = true;
	}

	public void Hide()
	{
		holder.enabled = crosshair.enabled = false;
	}

	public void ShowHolder()
	{
		holder.enabled = true;
	}

	public void HideHolder()
	{
		holder.enabled = false;
	}
}
