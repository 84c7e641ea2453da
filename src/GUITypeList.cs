/*
 * Lists five vehicle types for the selected nation in a three-column grid, offering only types
 * that have model folders. A click stores the type index and opens the level list; the labels
 * follow the language setting.
 */
using UnityEngine;

[RequireComponent( typeof( GUIController ) )]
public class GUITypeList : GUIShield
{
	/// <summary>
	/// Array position is the type index passed to Global.GetType and stored in
	/// GUIController.selectedType.
	/// </summary>
	static readonly string[] typeEn = new string[] { "Light tank", "Medium tank", "Heavy tank", "Tank destroyer", "Self-propelled gun" };
	static readonly string[] typeRu = new string[] { "Лёгкий танк", "Средний танк", "Тяжелый танк", "ПТ-САУ", "САУ" };
	static string[] type = null;

	static Rect absoluteRect;
	static readonly Rect relativeRect = new Rect( 25f, 37.5f, 50f, 25f );

	static bool[] showMask = new bool[] { true, true, true, true, true };

	static readonly Rect relBackRect = new Rect( 9.375f, 43.75f, 12.5f, 12.5f );
	static Rect absBackRect;


	void Awake()
	{
		useGUILayout = false;
	}
	void Start()
	{
		OnSettingsChanged();
		OnScreenResized();

		Settings.OnChange += OnSettingsChanged;
		SRWHandler.ScreenResizedEvent += OnScreenResized;
	}
	void OnEnable()
	{
		Main.ShowAds();

		// Recomputed on every enable because the selected nation may have changed; a type is
		// offered only when the ArmorModels/nation/type folder list is valid.
		for( var i = 0; i < showMask.Length; ++i )
		{
			string nation = Global.GetNation( GUIController.selectedNation );
			string type = Global.GetType( i );

			ListWrapper<FolderNode> list = ExtResources.GetFolderNodes( @"ArmorModels", nation, type );
			showMask[i] = ( list.IsValid ) ? true : false;
		}
	}
	void OnDestroy()
	{
		Settings.OnChange -= OnSettingsChanged;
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
		// Three columns, with showMask deciding which type entries the grid offers.
		int selected = MyGUI.SpacedGrid( absoluteRect, type, 3, showMask, true );
		if( selected != -1 )
		{
			GUIController.selectedType = selected;
			GUIController.ShowLevelList();
		}

		if( MyGUI.Button( absBackRect, "<<" ) )
		{
			GUIController.GoBack();
		}
	}

	void OnSettingsChanged()
	{
		type = ( Settings.language == LANGUAGE.RU ) ? typeRu : typeEn;
	}
	void OnScreenResized()
	{
		absoluteRect = MyGUI.GetAbsoluteRect( relativeRect );

		absBackRect = MyGUI.GetAbsoluteRect( relBackRect );
		// Width is set to the height so the back button stays square.
		absBackRect.width = absBackRect.height;
	}
}
