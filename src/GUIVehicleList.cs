/*
 * Lists the vehicle models available for the selected nation, type and level, using names taken
 * from folder names. For USSR under the Russian setting, the names are translated to Russian.
 * OnEnable rebuilds the names and grid size and then lays out the screen. A click resolves the
 * English name, checks which model kinds exist, and either opens the kind list or loads the model
 * straight into the observer.
 */
using UnityEngine;

[RequireComponent( typeof( GUIController ) )]
public class GUIVehicleList : GUIShield
{
	static readonly Rect relBackRect = new Rect( 9.375f, 43.75f, 12.5f, 12.5f );
	static Rect absBackRect, absoluteRect;

	/// <summary>
	/// Set in OnEnable from the vehicle count and read by OnScreenResized to size the grid.
	/// </summary>
	static int btnPerX = 0;
	static int btnPerY = 0;
	const int maxButtonsPerCol = 3;
	const int maxButtonsPerRow = 5;

	const float relBtnWidth = 21.875f;

	void Awake()
	{
		useGUILayout = false;
	}
	void Start()
	{
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}
	void OnEnable()
	{
		Main.ShowAds();

		// Null when the folder list is invalid; then only the back button is drawn.
		vehicleName = GetVehicleNames( GUIController.selectedNation, GUIController.selectedType, GUIController.selectedLevel );
		if( vehicleName == null )
		{
			btnPerX = btnPerY = 0;
		}
		else
		{
			btnPerX = ButtonsPerX( vehicleName.Length );
			btnPerY = ButtonsPerY( vehicleName.Length );
		}

		// The grid rect depends on the counts just computed, so the layout is redone here as well
		// as on resize.
		OnScreenResized();
	}
	void OnDestroy()
	{
		SRWHandler.ScreenResizedEvent -= OnScreenResized;
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			GUIController.GoBack();
		}
	}
	void OnGUI()
	{
		if( vehicleName != null )
		{
			int selected = -1;

			selected = MyGUI.SpacedGrid( absoluteRect, vehicleName, btnPerX );

			if( selected != -1 )
			{
				// The name is translated back to English because selectedVehicle is turned into a
				// folder name below; if there is no translation, the displayed name is used
				// unchanged.
				if( Settings.language == LANGUAGE.RU )
				{
					GUIController.selectedVehicle = Localization.TranslateToEn( vehicleName[selected] );
					if( GUIController.selectedVehicle == null )
					{
						GUIController.selectedVehicle = vehicleName[selected];
					}
				}
				else
				{
					GUIController.selectedVehicle = vehicleName[selected];
				}

				string nation = Global.GetNation( GUIController.selectedNation );
				string type = Global.GetType( GUIController.selectedType );
				string level = Global.GetRomanLevel( GUIController.selectedLevel );
				string fileModel = IOHelper.ShortTankNameToFolder( GUIController.selectedVehicle );

				ListWrapper<FileDesc> list = ExtResources.GetFileDescs( @"ArmorModels", nation, type, level, fileModel );
				if( !list.IsValid )
				{
					DevDebug.Log( @"ERROR: No model(s) in given folders." );
				}
				else
				{
					bool containsPremium = false; bool containsStock = false; bool containsTop = false;
					foreach( FileDesc fd in list )
					{
						if( fd.Name == Global.kind[0] )
						{
							containsPremium = true;
						}
						else if( fd.Name == Global.kind[1] )
						{
							containsStock = true;
						}
						else if( fd.Name == Global.kind[2] )
						{
							containsTop = true;
						}
					}

					// A choice of kind is offered only when both stock and top models
					// exist; otherwise whichever model is present is loaded directly.
					if( containsStock && containsTop )
					{
						GUIController.ShowKindList();
					}
					else if( containsPremium || containsStock || containsTop )
					{
						bool succeeded = Main.InstantiateAnyArmorModel( nation, type, level, fileModel );
						if( succeeded )
						{
							GUIController.ShowObserver();
							Main.observer.enabled = true;
						}
						else
						{
							DevDebug.Log( @"ERROR: Armor model instantiation failure." );
						}
					}
				}
			}
		}

		if( MyGUI.Button( absBackRect, "<<" ) )
		{
			GUIController.GoBack();
		}
	}

	/// <summary>
	/// The column count is the button count clamped to 1 to 3: 2 names give 2 columns, 7 give 3.
	/// </summary>
	int ButtonsPerX( int nButtons )
	{
		return Mathf.Clamp( nButtons, 1, maxButtonsPerCol );
	}
	/// <summary>
	/// The row count is ceil(n / 3) with a minimum of 1: 7 names give 2 + 1 = 3 rows, and 6 give 2.
	/// </summary>
	int ButtonsPerY( int nButtons )
	{
		if( nButtons <= 0 ) return 1;

		int result = nButtons / maxButtonsPerCol;
		if( nButtons % maxButtonsPerCol != 0 ) { result += 1; }

		return result;
	}

	static string[] vehicleName = null;
	static string[] GetVehicleNames( int nation, int type, int intLevel )
	{
		string sNation = Global.GetNation( nation );
		string sType = Global.GetType( type );
		string sLevel = Global.GetRomanLevel( intLevel );

		ListWrapper<FolderNode> list = ExtResources.GetFolderNodes( @"ArmorModels", sNation, sType, sLevel );
		if( !list.IsValid ) return null;

		string[] result = new string[list.Count];
		if( result == null ) return null;

		int i = 0;
		foreach( FolderNode fn in list )
		{
			// Folders whose short name can't be derived are shown by their raw folder name.
			string temp = IOHelper.FolderToShortTankName( fn.Name );

			if( temp == null )
			{
				result[i] = fn.Name;
			}
			else if( ( Settings.language == LANGUAGE.RU ) && ( nation == (int)NATION.USSR ) )
			{
				string translated = Localization.TranslateToRu( temp );
				result[i] = ( translated == null ) ? temp : translated;
			}
			else
			{
				result[i] = temp;
			}

			++i;
		}

		return result;
	}

	void OnScreenResized()
	{
		absBackRect = MyGUI.GetAbsoluteRect( relBackRect );
		absBackRect.width = absBackRect.height;

		// Each row is 12.5 high and centered vertically: 3 rows give height 37.5 and y = (100 -
		// 37.5) / 2 = 31.25; 3 columns give width 65.625.
		Rect relVehicleListRect = new Rect( 25f, ( 100f - 12.5f * btnPerY ) * 0.5f, relBtnWidth * btnPerX, 12.5f * btnPerY );
		absoluteRect = MyGUI.GetAbsoluteRect( relVehicleListRect );
	}
}
