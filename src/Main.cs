/*
 * Holds the app's shared static state and entry points. Awake loads or wipes saved settings,
 * restricts rotation to landscape and looks up the armor shader. Start caches the sibling
 * components, starts the store and ad polling and activates SRWHandler. The static methods load
 * one armor model at a time from Resources into curModelGO, curArmorModel and exhibitedModelAsset,
 * and pass shading and visibility commands to that model's ArmorModelData. Freeze and Unfreeze
 * must be called as a pair: the first saves the observer's transform and disables input, the
 * second restores them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Observer))]
[RequireComponent(typeof(GUIObserver))]
[RequireComponent(typeof(AdsController))]
public class Main : MonoBehaviour
{
    public static Shader shader = null;
    public static Observer observer;

    private static AdsController ads;
    private static GUIMainMenu mainMenu;

    //для сохранения текущей модели, является экземпляром Instantiate(preload)(текущей модели)
    public static GameObject curModelGO;
    //это TextAsset текущей 3D модели
    private static TextAsset exhibitedModelAsset;

    //текущая броня меняется в зависимости от клика на UI
    public static ArmorModel curArmorModel;

    // list from the current tank to generate array of the thickness
    private static List<float> armorThickness;
    private static List<float> screenThickness;
    // arrays of unic thicknences
    private static float[] armorThicknessArray;
    private static float[] screenThicknessArray;
    // armor models the arrays were last generated for
    private static ArmorModel prevArmorModelArmor;
    private static ArmorModel prevArmorModelScreen;

    /// <summary>
    /// When set, all PlayerPrefs are deleted at startup instead of calling Settings.Load, and
    /// Settings.Save is skipped on quit.
    /// </summary>
    [SerializeField]
    private bool resetSettings;

    private static Vector3 modelPos;
    private static Quaternion modelRot;
    private static GUIObserver guiObserver;

    #region Event Functions

    public static void ShowAds()
    {
        if(ads != null)
        {
            ads.Show();
        }
    }

    public static void HideAds()
    {
        if(ads != null)
        {
            ads.Hide();
        }
    }

    private void Awake()
    {
        if (resetSettings)
        {
            PlayerPrefs.DeleteAll();
        }
        else
        {
            Settings.Load();
        }

        // Only the two landscape orientations are enabled for auto-rotation.
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        Screen.orientation = ScreenOrientation.AutoRotation;

        // Stored in a static field, so later code can use it without another lookup.
        shader = Shader.Find("Custom/ArmorGroupShader");

        if (shader == null)
        {
            Terminate("ERROR: Shader 'Custom/ArmorGroupShader' not found.");
        }
    }

    private void OnApplicationQuit()
    {
        if (resetSettings)
        {
            return;
        }

        Settings.Save();
    }

    private void Start()
    {
        observer = GetComponent<Observer>();
        guiObserver = GetComponent<GUIObserver>();
        ads = GetComponent<AdsController>();

        // make Invoke("AdsRepeater", N) it procsees if the player has not bought the game
        AdsRepeater();

        SRWHandler.Activate();
    }

    /// <summary>
    /// Checks the store every 20 seconds until it is ready. Once any product is bought, it turns
    /// ads off and stops polling. While nothing is bought it keeps polling, so a later purchase is
    /// still picked up.
    /// </summary>
    private void AdsRepeater()
    {
        if (!Store.IsReady)
        {
            StoreLogger.Log("***STORE NOT READY***");
            Invoke("AdsRepeater", 20);
            return;
        }

        if (Store.IsAnyProductBought)
        {
            if (ads != null)
            {
                ads.enableAds = false;
            }
            CancelInvoke("AdsRepeater");
            StoreLogger.Log("Store.IsAnyProductBought TRUE");
        }
        else
        {
            StoreLogger.Log("Store.IsAnyProductBought FALSE");
            Invoke("AdsRepeater", 20);
        }
    }

    #endregion Event Functions

    #region Methods

    // загрузка конкретной модели брони.
    public static bool InstantiateArmorModel(string nationFolder, string typeFolder, string levelFolder, string vehicleFolder, string kind)
    {
        // Resources paths use '/' and carry no file extension, e.g.
        // "ArmorModels/<nation>/<type>/<level>/<vehicle>/<kind>".
        string modelPath = "ArmorModels/" + nationFolder + "/" + typeFolder + "/" + levelFolder + "/" + vehicleFolder + "/" + kind;
        TextAsset textAsset = Resources.Load<TextAsset>(modelPath);
        if (textAsset == null)
        {
            DevDebug.Log("ERROR: Failed to load TextAsset: '" + modelPath + "'.");
            return false;
        }

        ArmorModel model = ArmorModel.FromByteArray(textAsset.bytes);
        if(model == null)
        {
            DevDebug.Log("ERROR: Failed to create 'ArmorModel'.");
            return false;
        }

        // Built at the world origin with the current hue range and track and spaced-armor colors
        // from Settings.
        GameObject go = model.Instantiate(Vector3.zero, Settings.hueRange, Settings.trackColor, Settings.armorScreenColor);
        if(go == null)
        {
            DevDebug.Log("ERROR: Model instantiation failed.");
            return false;
        }

        // The shared state changes only after loading, parsing and instantiation have all
        // succeeded. An early false return leaves the previous model shown and current.
        GUIController.selectedKind = kind;

        Destroy(curModelGO);
        curModelGO = go;
        curArmorModel = model;

        // The new TextAsset stays loaded while its model is current. The previous one is released
        // here.
        Resources.UnloadAsset(exhibitedModelAsset);
        exhibitedModelAsset = textAsset;
        return true;
    }

    // instantiation of the first model of any appropriate kind
    public static bool InstantiateAnyArmorModel(string nationFolder, string typeFolder, string levelFolder, string vehicleFolder)
    {
        // Tries each file in the vehicle folder whose name is listed in Global.kind, in
        // enumeration order. It stops at the first one that loads and returns false if none does.
        string modelFolder = "ArmorModels/" + nationFolder + "/" + typeFolder + "/" + levelFolder + "/" + vehicleFolder;
        ListWrapper<FileDesc> list = ExtResources.GetFileDescs(modelFolder);
        if (!list.IsValid)
        {
            DevDebug.Log("ERROR: No model(s) in given folders.");
            return false;
        }

        foreach (var each in list)
        {
            if (!ArrayHelper.Contains(Global.kind, each.Name))
            {
                continue;
            }
            if (InstantiateArmorModel(nationFolder, typeFolder, levelFolder, vehicleFolder, each.Name))
            {
                return true;
            }
        }
        return false;
    }


    // это вспомагательный метод для того чтобы подготовить данные о броне для кнопки обозрения брони
    // ArmorExhibitSwitching
    public static float[] GetArmorThicknessArray()
    {
        //кеширование для производительности
        if (prevArmorModelArmor == curArmorModel)
        {
            // The cache key is the model reference. With no model loaded both are null, so the
            // cached null is returned without touching curArmorModel.
            return armorThicknessArray;
        }

        //записывает текущую броню что не воспроизводить данный метод в случае если модель осталась без изменений
        prevArmorModelArmor = curArmorModel;

        // The key was already updated, so if generation fails below, later calls for the same
        // model return this null until the model changes.
        armorThicknessArray = null;
        if (armorThickness != null)
        {
            //удаляем предыдущие данные
            armorThickness.Clear();
        }
        else
        {
            armorThickness = new List<float>();
            if (armorThickness == null)
            {
                DevDebug.Log("ERROR: Out of memory.");
                return null;
            }
        }

        //заполняем данными от текущей броне данным список
        bool isListReady = curArmorModel.GetUniqueThicknessList(armorThickness, new string[] { "armor", "gun" });
        // Thicknesses of both "armor" and "gun" parts are collected into one list, which is then
        // sorted ascending.
        if (!isListReady)
        {
            DevDebug.Log("ERROR: Can't get thickness list.");
            return null;
        }

        armorThicknessArray = armorThickness.ToArray();
        if (armorThicknessArray != null)
        {
            Array.Sort(armorThicknessArray);
        }

        return armorThicknessArray;
    }

    /// <summary>
    /// Same caching as GetArmorThicknessArray, but for "spaced" parts, with its own cache key.
    /// </summary>
    public static float[] GetScreenThicknessArray()
    {
        //кеширование для производительности
        if (prevArmorModelScreen == curArmorModel)
        {
            // Works the same way as the armor cache, but keyed separately, so requesting one array
            // does not invalidate the other.
            return screenThicknessArray;
        }

        //записывает текущую броню что не воспроизводить данный метод в случае если модель осталась без изменений
        prevArmorModelScreen = curArmorModel;

        screenThicknessArray = null;
        if (screenThickness != null)
        {
            //удаляем предыдущие данные
            screenThickness.Clear();
        }
        else
        {
            screenThickness = new List<float>();
            if (screenThickness == null)
            {
                DevDebug.Log("ERROR: Out of memory.");
                return null;
            }
        }

        //заполняем данными от текущей броне данным список
        bool isListReady = curArmorModel.GetUniqueThicknessList(screenThickness, new string[] { "spaced" });
        // Only "spaced" parts are collected here.
        if (!isListReady)
        {
            DevDebug.Log("ERROR: Can't get thickness list.");
            return null;
        }

        screenThicknessArray = screenThickness.ToArray();
        if (screenThicknessArray != null)
        {
            Array.Sort(screenThicknessArray);
        }

        return screenThicknessArray;
    }

    public static void HideModel()
    {
        if (curModelGO == null)
        {
            return;
        }
        curModelGO.SetActive(false);
    }

    public static void ShowModel()
    {
        if (curModelGO == null)
        {
            return;
        }
        curModelGO.SetActive(true);
    }

    // переключение на броню определённой толщины
    public static void SwitchArmor(float thickness)
    {
        if (curModelGO == null)
        {
            return;
        }

        // Each forwarding method looks up ArmorModelData on every call. It does nothing when no
        // model is loaded or the component is missing.
        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if (modelProperties == null)
        {
            return;
        }

        modelProperties.SwitchArmor(thickness);
    }

    public static void UnshadeAllArmor()
    {
        if (curModelGO == null)
        {
            return;
        }

        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if (modelProperties == null)
        {
            return;
        }

        modelProperties.UnshadeAllArmor();
    }

    public static void ShadeAllArmor()
    {
        if (curModelGO == null)
        {
            return;
        }

        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if (modelProperties == null)
        {
            return;
        }

        modelProperties.ShadeAllArmor();
    }

    public static void SwitchScreen(float thickness)
    {
        if (curModelGO == null)
        {
            return;
        }

        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if (modelProperties == null)
        {
            return;
        }

        modelProperties.SwitchScreen(thickness);
    }

    public static void ShowAllSpaced()
    {
        if (curModelGO == null)
        {
            return;
        }

        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if (modelProperties == null)
        {
            return;
        }

        modelProperties.ShowScreens();
    }

    public static void HideAllSpaced()
    {
        if (curModelGO == null)
        {
            return;
        }

        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if (modelProperties == null)
        {
            return;
        }

        modelProperties.HideScreens();
    }

    /// <summary>
    /// Checks the parsed model data, not the instantiated GameObject.
    /// </summary>
    public static bool ModelHasScreen()
    {
        if (curArmorModel == null)
        {
            return false;
        }

        return curArmorModel.HasScreen();
    }

    #endregion Methods

    /// <summary>
    /// turretRotLimit is passed by reference to ArmorModelData.GetTurret. With no model or
    /// component, it returns null and leaves the limit untouched.
    /// </summary>
    public static Transform GetTurret(ref FloatRange turretRotLimit)
    {
        if (curModelGO == null)
        {
            return null;
        }

        ArmorModelData modelProperties = curModelGO.GetComponent<ArmorModelData>();
        if(modelProperties == null)
        {
            return null;
        }
        return modelProperties.GetTurret(ref turretRotLimit);
    }

    /// <summary>
    /// Application.Quit does not return early from the caller, so code after a Terminate call still
    /// runs. In the Unity editor the quit is ignored.
    /// </summary>
    public static void Terminate(string reason)
    {
        DevDebug.Log(reason);
        Application.Quit();
    }

    /// <summary>
    /// The observer's pose is saved before input is disabled, so Unfreeze can put the view back
    /// exactly.
    /// </summary>
    public static void Freeze()
    {
        modelPos = observer.transform.position;
        modelRot = observer.transform.rotation;
        observer.enabled = false;
        guiObserver.enabled = false;
    }

    /// <summary>
    /// Without a prior Freeze, this writes the default values of modelPos and modelRot.
    /// </summary>
    public static void Unfreeze()
    {
        observer.enabled = true;
        guiObserver.enabled = true;
        observer.transform.position = modelPos;
        observer.transform.rotation = modelRot;
    }
}
