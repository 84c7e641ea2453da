/*
 * Runs the donation store screen: a back button, an appeal label and a two-column grid of four
 * product buttons with icons, or only a "service unavailable" label while Store is not ready.
 * Awake loads the icons into static arrays, Start fills the language text and screen rects and
 * then subscribes to settings and resize events, and OnGUI turns a grid click into a product name
 * passed to Store.Buy. GetProductTexture lets other screens reuse the loaded icons by product ID.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class GUIStore : GUIShield
{
	const float elementHeight = 12.5f;
	const float elementWidth = 25f;
	const float offset = 3.125f;

	/// <summary>
	/// With offset 3.125 and elementHeight 12.5, y = 100 - 15.625 = 84.375, so the back button sits
	/// one offset above the end of a 100-unit span once MyGUI.GetAbsoluteRect converts it.
	/// </summary>
	static readonly Rect relBackRect = new Rect( offset, 100f - ( offset + elementHeight ), elementHeight, elementHeight );

	static Rect absBackRect;

	static readonly string appealRu = "Пожертвуйте на развитие программы!\nОдна картошка может продлить жизнь разработчика еще на один день!";
	static readonly string appealEn = "Donate to the development of the program!\nOne potato may extend the developer's life for one more day!";
	static readonly Rect relAppealRect = new Rect( offset, elementHeight, 100f - offset * 2f, elementHeight );
	static string appeal;
	static Rect absAppealRect;

	const string unavailableServiceRu = "Ой!\nСервис не доступен! Разработчики остались без пропитания =(";
	const string unavailableServiceEn = "Ouch!\nService is unavailable! The developers were left without food =(";
	static readonly Rect relUnavailableServiceRect = new Rect( offset * 4f, 0f, elementWidth * 3f, elementHeight * 4f );
	static string unavailableService;
	static Rect absUnavailableServiceRect;

	static readonly string[] baseTextRu = new string[] { "КАРТОШКА", "БАНОЧКА БОБОВ", "ПИЦЦА", "БАНОЧКА ИКРЫ" };
	static readonly string[] baseTextEn = new string[] { "POTATO", "CAN OF BEANS", "PIZZA", "CAN OF CAVIAR" };

	static readonly Rect relButtonsRect = new Rect( offset * 9f, offset * 9f, elementWidth * 2f, elementWidth * 2f );
	static Rect absButtonsRect;

	const int N_PRODUCTS = 4;
	/// <summary>
	/// Slots 0 to 3 hold potato, beans, pizza and caviar, the same order used by both label arrays
	/// and by the switch in OnGUI.
	/// </summary>
	static Texture[] image = new Texture[ N_PRODUCTS ];
	static GUIContent[] content = new GUIContent[ N_PRODUCTS ];

	/// <summary>
	/// Purchaser's index is used directly against image, so it must follow the same product order;
	/// -1 or any out-of-range index yields the black texture instead.
	/// </summary>
	public static Texture GetProductTexture( string productID )
	{
		int i = Purchaser.GetProductIdx( productID );
		if( image != null && i > -1 && i < image.Length )
			return image[i];
		else
			return Texture2D.blackTexture;
	}

	void Awake()
	{
		useGUILayout = false;

		// Each missing resource falls back to the black texture, so image and content never wrap a
		// null texture.
		image[0] = Resources.Load<Texture>( @"Textures/ProductIcons/Potato" );
		if( image[0] == null )
		{
			image[0] = Texture2D.blackTexture;
		}
		image[1] = Resources.Load<Texture>( @"Textures/ProductIcons/Beans" );
		if( image[1] == null )
		{
			image[1] = Texture2D.blackTexture;
		}
		image[2] = Resources.Load<Texture>( @"Textures/ProductIcons/Pizza" );
		if( image[2] == null )
		{
			image[2] = Texture2D.blackTexture;
		}
		image[3] = Resources.Load<Texture>( @"Textures/ProductIcons/Caviar" );
		if( image[3] == null )
		{
			image[3] = Texture2D.blackTexture;
		}

		// Only the icon is set here; the captions are filled in later by OnSettingsChanged.
		for( int i = 0; i < content.Length; ++i )
		{
			content[i] = new GUIContent( image[i] );
			if( content[i] == null )
			{
				Main.Terminate( @"ERROR: Out of memory." );
			}
		}
	}

	void Start()
	{
		// Both handlers run once before subscribing, because the events fire only on later changes
		// and the text and rects would otherwise stay empty.
		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			GUIController.GoBack();
		}
	}

	void OnEnable()
	{
		Main.HideAds();
	}

	void OnDestroy()
	{
		Settings.OnChange -= OnSettingsChanged;
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}

	void OnScreenResized()
	{
		Rect parent = new Rect( 0f, 0f, Screen.width, Screen.height );

		absButtonsRect = MyGUI.GetAbsoluteRect( relButtonsRect );
		absButtonsRect = ToCenter( absButtonsRect, parent );

		absBackRect = MyGUI.GetAbsoluteRect( relBackRect );
		absBackRect = ToCenter( absBackRect, parent );
		// This changes the shared GUIController.imgBtnStyle for every screen using it; the cast
		// applies before the division, so a height of 41.6 gives 41 / 2 = 20.
		GUIController.imgBtnStyle.margin.left = (int)absBackRect.height / 2;
		GUIController.imgBtnStyle.margin.top = (int)( absBackRect.width * 0.125f );

		absAppealRect = MyGUI.GetAbsoluteRect( relAppealRect );
		absUnavailableServiceRect = MyGUI.GetAbsoluteRect( relUnavailableServiceRect );
	}
	/// <summary>
	/// Only x changes: a parent width of 800 and a source width of 200 give x = 300, y is kept, and
	/// a source wider than the parent gets a negative x.
	/// </summary>
	static Rect ToCenter( Rect source, Rect parent )
	{
		float dist = ( parent.width - source.width ) * 0.5f;
		source.x = parent.x + dist;

		return source;
	}

	void OnSettingsChanged()
	{
		// Any language other than RU falls back to the English texts.
		if( Settings.language == LANGUAGE.RU )
		{
			for( int i = 0; i < content.Length; ++i )
			{
				content[i].text = baseTextRu[i];
			}
			appeal = appealRu;
			unavailableService = unavailableServiceRu;
		}
		else
		{
			for( int i = 0; i < content.Length; ++i )
			{
				content[i].text = baseTextEn[i];
			}
			appeal = appealEn;
			unavailableService = unavailableServiceEn;
		}
	}
	void OnGUI()
	{
		if( MyGUI.Button( absBackRect, "<<" ) )
		{
			GUIController.GoBack();
		}

		if( Store.IsReady )
		{
			MyGUI.Label( absAppealRect, appeal );
			// The grid is given -1 as its current selection, and any other return value is taken
			// as a click on that index, laid out two per row.
			int selected = MyGUI.SelectionGrid( absButtonsRect, -1, content, 2 );
			if( selected != -1 )
			{
				bool success = false;
				// An index outside 0 to 3 leaves success false, which is logged as a failure.
				switch( selected )
				{
				case 0:
				{
					success = Buy( @"Potato" );
				}
				break;
				case 1:
				{
					success = Buy( @"Beans" );
				}
				break;
				case 2:
				{
					success = Buy( @"Pizza" );
				}
				break;
				case 3:
				{
					success = Buy( @"Caviar" );
				}
				break;
				}
				// True only means Store.Buy accepted the request; the actual result is reported
				// later through the store messenger.
				if( success )
				{
					StoreLogger.Log( @"SUCCESS(GUIStore.OnGUI): Purchase initiated or successed." );
				}
				else
				{
					StoreLogger.Log( @"ERROR(GUIStore.OnGUI): Purchase failed." );
				}
			}
		}
		else
		{
			MyGUI.Label( absUnavailableServiceRect, unavailableService );
		}
	}

	bool Buy( string productName )
	{
		return Store.Buy( productName );
	}
}
