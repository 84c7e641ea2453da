/*
 * Shows store results one at a time from a static queue: a completed purchase with its product
 * text and icon, or the reason text for a purchase or initialization failure. AddMessage can be
 * called from anywhere once Awake has created the queue; before that, messages are logged and
 * dropped. OK or Escape advances to the next message, and the screen calls GoBack as soon as the
 * queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing;

public class GUIStoreMessenger : GUIShield
{
	static readonly Rect relTextRect_noImg = new Rect( 3.125f, 28.125f, 93.75f, 12.5f );
	static Rect absTextRect_noImg;

	static readonly Rect relTextRect_withImg = new Rect( 3.125f, 9.375f, 93.75f, 12.5f );
	static Rect absTextRect_withImg;

	const float relImgSize = 50f;
	static readonly Rect relImgRect = new Rect( ( 100f - relImgSize ) * 0.5f,
												( 100f - relImgSize ) * 0.5f,
												relImgSize,
												relImgSize );
	static Rect absImgRect;


	const string button = "OK";
	static readonly Rect relBtnRect = new Rect( 37.5f, 78.125f, 25f, 12.5f );
	static Rect absBtnRect;

	/// <summary>
	/// Both fields are static, so a message not yet dismissed survives disabling and is shown again
	/// on the next OnEnable.
	/// </summary>
	static Queue<StoreMessage> messages;
	static StoreMessage curMessage;


	void Awake()
	{
		useGUILayout = false;

		messages = new Queue<StoreMessage>();
		if( messages == null )
		{
			Main.Terminate( @"ERROR: Out of memory." );
		}
	}
	void Start()
	{
		OnScreenResized();

		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			curMessage = GetNextMessage();
			if( curMessage == null )
			{
				GUIController.GoBack();
			}
		}
	}
	/// <summary>
	/// Only pulls a new message when none is pending; with an empty queue the screen leaves at
	/// once, so ads are hidden only while a message is actually shown.
	/// </summary>
	void OnEnable()
	{	
		if( curMessage == null )
		{
			curMessage = GetNextMessage();
			if( curMessage == null )
			{
				GUIController.GoBack();
			}
			else
			{
				Main.HideAds();
			}
		}
		else
		{
			Main.HideAds();
		}
	}

	void OnDestroy()
	{
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}
	void OnGUI()
	{
		if( curMessage == null )
		{
			GUIController.GoBack();
		}
		else
		{
			// Any type other than complete or purchase failure is shown as an initialization
			// failure using initFailureReason.
			if( curMessage.type == STORE_MSG_TYPE.PURCHASE_COMPLETE )
			{
				MyGUI.Label( absTextRect_withImg, StoreHelper.GetTextByProductID( curMessage.productID ) );
				GUI.DrawTexture( absImgRect, GUIStore.GetProductTexture( curMessage.productID ) );
			}
			else if( curMessage.type == STORE_MSG_TYPE.PURCHASE_FAILURE )
			{
				MyGUI.Label( absTextRect_noImg, StoreHelper.GetText( curMessage.purchaseFailureReason ) );
			}
			else
			{
				MyGUI.Label( absTextRect_noImg, StoreHelper.GetText( curMessage.initFailureReason ) );
			}
			if( MyGUI.Button( absBtnRect, button ) )
			{
				curMessage = GetNextMessage();
				if( curMessage == null )
				{
					GUIController.GoBack();
				}
			}
		}
	}

	void OnScreenResized()
	{
		absImgRect = MyGUI.GetAbsoluteRect( relImgRect );
		// Width is set to the height and then recentered horizontally, keeping the icon square
		// whatever the screen aspect.
		absImgRect.width = absImgRect.height;
		absImgRect.x = ( Screen.width - absImgRect.width ) * 0.5f;

		absTextRect_noImg = MyGUI.GetAbsoluteRect( relTextRect_noImg );
		absTextRect_withImg = MyGUI.GetAbsoluteRect( relTextRect_withImg );
		absBtnRect = MyGUI.GetAbsoluteRect( relBtnRect );
	}

	public static void AddMessage( StoreMessage message )
	{
		const string errEnqueueMessage = @"ERROR: Failded to add message, messenger is not ready to work.";
		const string errMessageIsNull = @"ERROR: Passed arg 'message' is null.";

		if( messages == null )
		{
			DevDebug.Log( errEnqueueMessage );
			return;
		}
		if( message == null )
		{
			DevDebug.Log( errMessageIsNull );
			return;
		}
		// User cancellations are dropped silently, so the player gets no popup after closing the
		// purchase dialog.
		if( ( message.type == STORE_MSG_TYPE.PURCHASE_FAILURE )
			&& ( message.purchaseFailureReason == PurchaseFailureReason.UserCancelled ) )
		{
			return;
		}
		try
		{
			messages.Enqueue( message );
		}
		catch
		{
			throw;
		}
	}
	/// <summary>
	/// Returns null both when the queue is empty and when it was never created.
	/// </summary>
	StoreMessage GetNextMessage()
	{
		if( ( messages != null ) && ( messages.Count > 0 ) )
		{
			return messages.Dequeue();
		}
		else
		{
			return null;
		}
	}
}
