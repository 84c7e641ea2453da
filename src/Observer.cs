/*
 * Drives a touch camera that orbits and zooms around the world origin. The same touches also let
 * the user drag an on-screen crosshair holder or swipe to turn a turret. Update picks the action
 * by touch count: two touches zoom, and one touch moves the holder, turns the turret or orbits the
 * camera, chosen by flags set when that touch began. Speeds and crosshair layout come from
 * Settings through OnSettingsChanged, and the holder's allowed area is recomputed whenever the
 * screen is resized. Each OnEnable resets the camera pose and fetches the turret and its yaw limit
 * again.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(InfoViewer))]
[RequireComponent(typeof(Camera))]
public class Observer : MonoBehaviour
{
	/// <summary>
	/// Used as degrees per pixel per second. OnSettingsChanged overwrites it with the Settings
	/// value scaled by rotSpeedFactor, so the default 50 becomes 25.
	/// </summary>
	private float rotSpeedX = 10f;

	private float rotSpeedY = 10f;

	private float zoomSpeed = 10f;

	/// <summary>
	/// Upper bound on the camera's distance from the origin during pinch zoom; minDis is the lower
	/// bound.
	/// </summary>
	private float maxDis = 25f;

	private void Awake()
	{
		// Captured here, before the first OnEnable, so that every enable can restore this pose
		// before applying its 30 degree offsets.
		this.defaultPos = base.transform.position;
		this.defaultRot = base.transform.rotation;
		// Created here, hidden, because the first OnEnable runs before Start and the settings and
		// screen callbacks dereference the crosshair group.
		this.cg = CrosshairGroup.Create(this.relStartHolderPos);
		this.cg.Hide();
	}

	private void Start()
	{
		this.iv = base.GetComponent<InfoViewer>();
		this.OnSettingsChanged();
		this.OnScreenResized();
		// Subscribed here and removed only in OnDestroy, so these callbacks stay live while the
		// component is disabled.
		Settings.OnChange += this.OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += this.OnScreenResized;
	}

	private void OnDestroy()
	{
		Settings.OnChange -= this.OnSettingsChanged;
		SRWHandler.ScreenResizedEvent -= this.OnScreenResized;
	}

	private void Update()
	{
		int touchCount = Input.touchCount;
		if (touchCount == 2)
		{
			Touch touch0 = Input.GetTouch(0);
			Touch touch1 = Input.GetTouch(1);
			Vector2 position0 = touch0.position;
			Vector2 position1 = touch1.position;
			float distance = Vector2.Distance(position0, position1);
			// Subtracting each deltaPosition gives last frame's positions. Spreading the fingers
			// makes pinch positive, and the sign flip then shrinks the distance. E.g. pinch 20,
			// zoomSpeed 0.6 and dt 0.02 give zoom -0.24.
			float prevDistance = Vector2.Distance(position0 - touch0.deltaPosition, position1 - touch1.deltaPosition);
			float pinch = distance - prevDistance;
			float camDistance = Vector3.Distance(Vector3.zero, base.transform.position);
			float zoom = -pinch * this.zoomSpeed * Time.deltaTime;
			float newDistance = Mathf.Clamp(camDistance + zoom, this.minDis, this.maxDis);
			// Puts the camera on its own view axis through the origin at the clamped distance,
			// keeping its rotation unchanged.
			base.transform.position = -base.transform.forward * newDistance;
			this.iv.UpdateInfo();
			return;
		}
		if (touchCount != 1)
		{
			return;
		}
		Touch touch = Input.GetTouch(0);
		// While the holder is being dragged, every one-finger phase is handled here and the camera
		// neither orbits nor turns the turret.
		if (this.dragEnabled)
		{
			if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				Vector2 delta = touch.position - this.lastPos;
				Rect pixelInset = this.cg.holder.pixelInset;
				pixelInset.x += delta.x;
				pixelInset.y += delta.y;
				// The holder moves by the finger's movement since the previous frame and is then
				// clamped to stay inside absLimitRect.
				this.cg.holder.pixelInset = this.Clamp(pixelInset);
				this.lastPos = touch.position;
				this.cg.ResetCrosshair();
				return;
			}
			if (touch.phase == TouchPhase.Began)
			{
				this.cg.HideHolder();
				return;
			}
			if (touch.phase == TouchPhase.Ended)
			{
				// Lifting the finger ends the drag and also clears turret mode, because the Began
				// branch can set both flags for one touch.
				this.dragEnabled = false;
				this.turRotEnabled = false;
				this.cg.ShowHolder();
				return;
			}
		}
		else if (touch.phase == TouchPhase.Moved)
		{
			if (this.turRotEnabled)
			{
				// With turret mode on but no turret, the swipe does nothing instead of orbiting
				// the camera.
				if (this.turret != null)
				{
					this.RotateTurret(-this.rotSpeedX * Time.deltaTime * touch.deltaPosition.x);
					return;
				}
			}
			else
			{
				float yaw = this.rotSpeedX * Time.deltaTime * touch.deltaPosition.x;
				float pitch = this.rotSpeedY * Time.deltaTime * touch.deltaPosition.y;
				base.transform.RotateAround(Vector3.zero, Vector3.up, yaw);
				// Pitch is applied about the camera's right axis after the yaw, pivoting on the
				// origin, so the distance to the origin is kept.
				base.transform.RotateAround(Vector3.zero, -base.transform.right, pitch);
				this.iv.UpdateInfo();
				return;
			}
		}
		else if (touch.phase == TouchPhase.Began)
		{
			// A touch that begins in the holder and also over a turret or gun sets both flags; the
			// drag branch wins until the touch ends.
			if (this.IsInHolder(touch.position))
			{
				this.lastPos = touch.position;
				this.dragEnabled = true;
				this.cg.HideHolder();
			}
			if (this.IsUnderTurretOrGun(touch.position))
			{
				this.turRotEnabled = true;
			}
			else
			{
				this.turRotEnabled = false;
			}
		}
	}

	/// <summary>
	/// Limits the yaw step so the turret's signed world yaw stays inside rotLimit. E.g. yaw 350
	/// becomes -10; with left -30, a step of -25 would reach -35, so it is cut to -20.
	/// </summary>
	private void RotateTurret(float angle)
	{
		if (this.rotLimit != FloatRange.infinity)
		{
			float yaw = this.turret.rotation.eulerAngles.y;
			if (yaw > 180f)
			{
				yaw -= 360f;
			}
			if (angle + yaw <= this.rotLimit.left)
			{
				angle = this.rotLimit.left - yaw;
			}
			else if (angle + yaw >= this.rotLimit.right)
			{
				angle = this.rotLimit.right - yaw;
			}
		}
		this.turret.RotateAround(this.turret.position, Vector3.up, angle);
	}

	/// <summary>
	/// Keeps the whole rect inside absLimitRect by limiting its corner position; the size is
	/// unchanged.
	/// </summary>
	private Rect Clamp(Rect pos)
	{
		pos.x = Mathf.Clamp(pos.x, this.absLimitRect.x, this.absLimitRect.x + this.absLimitRect.width - pos.width);
		pos.y = Mathf.Clamp(pos.y, this.absLimitRect.y, this.absLimitRect.y + this.absLimitRect.height - pos.height);
		return pos;
	}

	/// <summary>
	/// Checks the tag of the hit collider's parent, not of the collider's own object, so a hit on a
	/// parentless collider never counts.
	/// </summary>
	private bool IsUnderTurretOrGun(Vector2 touchPos)
	{
		Ray ray = base.GetComponent<Camera>().ScreenPointToRay(new Vector3(touchPos.x, touchPos.y, 0f));
		RaycastHit raycastHit;
		if (Physics.Raycast(ray, out raycastHit))
		{
			Transform parent = raycastHit.collider.transform.parent;
			if (parent == null)
			{
				return false;
			}
			if (parent.tag == "Gun" || parent.tag == "Turret")
			{
				return true;
			}
			return false;
		}
		return false;
	}

	private bool IsInHolder(Vector2 touchPos)
	{
		return this.cg.holder.pixelInset.Contains(touchPos);
	}

	/// <summary>
	/// Reports whether the crosshair is being dragged this frame, looking at touch 0 only.
	/// </summary>
	public bool CrosshairMoved()
	{
		return this.dragEnabled && Input.touchCount != 0 && Input.GetTouch(0).phase == TouchPhase.Moved;
	}

	public Vector2 GetCrosshairPos()
	{
		return this.cg.crosshair.pixelInset.center;
	}

	/// <summary>
	/// Called from Start, OnEnable and Settings.OnChange; it pushes layout values to the crosshair
	/// group and rescales the speeds.
	/// </summary>
	private void OnSettingsChanged()
	{
		this.cg.ResizeHolder(Settings.holderSize);
		this.cg.ResizeCrosshair(Settings.crosshairSize);
		this.cg.SetCrosshairPos(Settings.crosshairPos);
		this.rotSpeedX = Settings.rotSpeedX * Observer.rotSpeedFactor;
		this.rotSpeedY = Settings.rotSpeedY * Observer.rotSpeedFactor;
		this.zoomSpeed = Settings.zoomSpeed * Observer.zoomSpeedFactor;
	}

	private void OnScreenResized()
	{
		Rect rect = new Rect(0f, 0f, Screen.width, Screen.height);
		// Converts the relative limit area against the full screen size; Clamp uses the result.
		this.absLimitRect = GUIController.GetAbsoluteRect_(this.relLimitRect, rect);
	}

	private void OnEnable()
	{
		this.turret = Main.GetTurret(ref this.rotLimit);
		// A full -180..180 limit is replaced by infinity, so RotateTurret skips clamping and the
		// turret can turn past 180 freely.
		if (this.rotLimit == new FloatRange(-180f, 180f))
		{
			this.rotLimit = FloatRange.infinity;
		}
		base.transform.position = this.defaultPos;
		base.transform.rotation = this.defaultRot;
		// The default pose is offset by 30 degrees about the vertical axis and by 30 degrees in
		// pitch, both pivoting on the origin.
		base.transform.RotateAround(Vector3.zero, Vector3.up, 30f);
		base.transform.RotateAround(Vector3.zero, -base.transform.right, -30f);
		this.iv = base.GetComponent<InfoViewer>();
		if (this.iv)
		{
			this.iv.enabled = true;
		}
		this.OnSettingsChanged();
		this.OnScreenResized();
		this.cg.Show();
		// The holder goes back to its start position on every enable, discarding any earlier drag.
		this.cg.Move(this.relStartHolderPos);
	}

	private void OnDisable()
	{
		this.iv = base.GetComponent<InfoViewer>();
		if (this.iv)
		{
			this.iv.enabled = false;
		}
		this.cg.Hide();
	}

	public void SetTransform(Vector3 position, Quaternion rotation)
	{
		base.transform.position = position;
		base.transform.rotation = rotation;
	}

	private float minDis;

	private Vector3 defaultPos;

	private Quaternion defaultRot;

	private CrosshairGroup cg;

	/// <summary>
	/// Finger position from the previous frame of a holder drag; it is set when the drag begins.
	/// </summary>
	private Vector2 lastPos;

	private bool dragEnabled;

	private bool turRotEnabled;

	/// <summary>
	/// Area the holder may occupy, relative to the screen; OnScreenResized converts it to pixels in
	/// absLimitRect.
	/// </summary>
	private Rect relLimitRect = new Rect(0f, 15.625f, 100f, 84.375f);

	private Rect absLimitRect;

	private const float rotSpeedFactor = 0.5f;

	private const float zoomSpeedFactor = 0.6f;

	private InfoViewer iv;

	private Vector2 relStartHolderPos = new Vector2(85f, 50f);

	/// <summary>
	/// Allowed signed world yaw of the turret in degrees, or FloatRange.infinity for no limit.
	/// </summary>
	private FloatRange rotLimit;

	private Transform turret;
}
