/*
 * Pressing E extracts one vehicle definition XML from the game's scripts package into tmpFolder,
 * then loads it as an XmlDocument and logs an error if loading fails; Start must run first to set
 * the package path.
 */
using UnityEngine;
using System.Xml;

public class ArchiveTester : MonoBehaviour
{
    string item_defs_scripts_pkg;

    public string gameFolder = @"D:\Games\World_of_Tanks";
    public string tmpFolder = @"D:\_output2\tmp3";
    public string item_defs_nation_folder = @"sweden";
    public string source_file = @"S01_Strv_74_A2";
    string item_defs_scripts_source_folder;

    // Use this for initialization
    void Start()
    {
        // Set only once at startup, so a gameFolder change after Start does not reach Extract.
        item_defs_scripts_pkg = gameFolder + @"\res\packages\scripts.pkg";
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            Extract();
        }
    }

    void Extract()
    {
        // With the default fields this is "scripts/item_defs/vehicles/sweden/S01_Strv_74_A2.xml".
        string srcFile = "scripts/item_defs/vehicles/" + item_defs_nation_folder + "/" + source_file + ".xml";
        Archive.ExtractFile(item_defs_scripts_pkg, srcFile, tmpFolder);

        string path = tmpFolder + "\\" + srcFile;
        Debug.Log(path);
        XmlDocument xml = Exporter.GetVehicleDefsXml(path);
        if (xml == null)
        {
            Debug.Log("ERROR: Failed to get XmlDocument from: '" + path + "'.");
        }
    }
}
