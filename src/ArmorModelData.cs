/*
 * Runtime companion of a spawned armour model: it keeps the thickness arrays and colour palettes
 * set by ArmorModel.Instantiate, sorts the model's ArmorGroupData children by tag in Start, and
 * exposes show, hide and shade commands. Most commands are forwarded with BroadcastMessage to
 * every ArmorGroupData under this object, each of which acts only if its tag and thickness match.
 * Track colour, hue range and screen colour settings are snapshotted in Awake and compared on each
 * OnEnable, so a model disabled while settings change is recoloured when re-enabled. The group
 * arrays stay null until Start fills them, and the recolour methods skip them until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmorModelData : MonoBehaviour
{
    /// <summary>
    /// When set by Instantiate these are sorted ascending, and armorColor[i] is the colour for
    /// armorThickness[i], likewise for the spaced pair; RecolorArmor and RecolorSpaced rely on that
    /// pairing.
    /// </summary>
    public float[] armorThickness;
    public float[] spacedThickness;
    public Color[] armorColor;
    public Color[] spacedColor;

    private List<GameObject> trackGO;
    private GameObject gunGO;
    private ArmorGroupData[] agData;
    private ArmorGroupData[] armor;
    private ArmorGroupData[] spaced;
    private ArmorGroupData[] track;
    private ArmorGroupData[] gun;
    private ArmorGroupData[] surveying;
    private Color curTrackColor;
    private HueRange curHueRange;
    private ArmorScreenColor curSpacedColor;

    private void Awake()
    {
        curTrackColor = Settings.trackColor;
        curHueRange = Settings.hueRange;
        curSpacedColor = Settings.armorScreenColor;
    }

    private void OnEnable()
    {
        // Unity runs OnEnable right after Awake, when the snapshots still equal Settings, so
        // nothing recolours then; later re-enables recolour only what changed.
        if (curTrackColor != Settings.trackColor)
        {
            curTrackColor = Settings.trackColor;
            RecolorTracks();
        }

        if (curHueRange != Settings.hueRange)
        {
            curHueRange = Settings.hueRange;
            RecolorArmor();
            // Surveying devices take the first palette entry, the colour paired with the thinnest
            // armour thickness.
            RecolorSurveying(armorColor[0]);
        }

        if (curSpacedColor != Settings.armorScreenColor)
        {
            curSpacedColor = Settings.armorScreenColor;
            RecolorSpaced();
        }
    }

    private void Start()
    {
        trackGO = GetTracks();
        if (trackGO == null)
        {
            DevDebug.Log("ERROR: GameObject(s) 'track' initialization failure.");
            return;
        }


        // Searches this model's own groups, so with several models loaded each one binds its own
        // gun.
        gunGO = null;
        foreach (ArmorGroupData g in GetComponentsInChildren<ArmorGroupData>())
        {
            if (g.tag == "gun")
                gunGO = g.gameObject;
        }
        // Without a gun, Start returns before sorting groups, leaving every group array null, so
        // the recolour methods do nothing for this model.
        if (gunGO == null)
        {
            DevDebug.Log("ERROR: GameObjects tagged 'gun' not found.");
            return;
        }

        agData = GetComponentsInChildren<ArmorGroupData>();

        List<ArmorGroupData> 
            armorN = new List<ArmorGroupData>(),
            spacedN = new List<ArmorGroupData>(),
            gunN = new List<ArmorGroupData>(),
            trackN = new List<ArmorGroupData>(),
            survN = new List<ArmorGroupData>();

        if (armorN == null || spacedN == null || gunN == null || trackN == null || survN == null)
        {
            DevDebug.Log("ERROR: Out of memory.");
            return;
        }

        // Groups with any tag not listed here are left out of every array.
        foreach (ArmorGroupData g in agData)
        {
            switch (g.tag)
            {
                case "armor":
                    armorN.Add(g);
                    break;

                case "gun":
                    gunN.Add(g);
                    // Gun plates share the armour palette, so RecolorArmor recolours them too.
                    armorN.Add(g);
                    break;

                case "spaced":
                    spacedN.Add(g);
                    break;

                case "track":
                    trackN.Add(g);
                    break;

                case "surveyingDevice":
                    survN.Add(g);
                    break;
            }
        }

        armor = armorN.ToArray();
        spaced = spacedN.ToArray();
        gun = gunN.ToArray();
        track = trackN.ToArray();
        surveying = survN.ToArray();
        if (armor == null || spaced == null || gun == null || track == null || surveying == null)
        {
            DevDebug.Log("ERROR: Out of memory.");
            return;
        }
    }

    /// <summary>
    /// Looks children up by name, not tag: a turret directly under the root, then a gun directly
    /// under that turret. turretRotLimit is overwritten only when that gun has ArmorModuleData, so
    /// otherwise the caller's value survives; null means no turret was found.
    /// </summary>
    public Transform GetTurret(ref FloatRange turretRotLimit)
    {
        Transform turret = transform.Find(ArmorModule.id_Turret);
        if (turret == null)
            return null;

        Transform gun = turret.Find(ArmorModule.id_Gun);
        if (gun == null)
            return turret;

        ArmorModuleData data = gun.GetComponent<ArmorModuleData>();
        if (data != null)
            turretRotLimit = data.rotLimit;

        return turret;
    }

    /// <summary>
    /// Collects only objects tagged track that are grandchildren through a child tagged Hull or
    /// Chassis; tracks at any other depth are not found. An empty list comes back when none match.
    /// </summary>
    private List<GameObject> GetTracks()
    {
        List<GameObject> tracks = new List<GameObject>(2);
        if (tracks == null)
            return null;

        Transform wholeTransform = transform;
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform child = wholeTransform.GetChild(i);
            if (child.tag == "Hull" || child.tag == "Chassis")
            {
                int grandChildCount = child.childCount;
                for (int k = 0; k < grandChildCount; k++)
                {
                    Transform grandChild = child.GetChild(k);
                    if (grandChild.tag == "track")
                        try 
                        { 
                            tracks.Add(grandChild.gameObject); 
                        }
                        catch (Exception e)
                        { 
                            DevDebug.Log("ERROR:" + e.Message); 
                        }
                }
            }
        }

        return tracks;
    }

    /// <summary>
    /// BroadcastMessage calls ShadeArmor on every component under this object; each group compares
    /// its thickness by exact float equality, so the value must be one of the stored thicknesses.
    /// ShowArmor sends this same message, and HideArmor the same one as Unshade.
    /// </summary>
    public void Shade(float thickness)
    {
        BroadcastMessage("ShadeArmor", thickness);
    }

    public void Unshade(float thickness)
    {
        BroadcastMessage("UnshadeArmor", thickness);
    }

    /// <summary>
    /// Acts on the tracks collected in Start; before Start nothing changes. Disabling the collider
    /// along with the renderer keeps hidden tracks out of physics queries.
    /// </summary>
    public void ShowChassis()
    {
        if (trackGO == null)
            return;

        foreach (GameObject t in trackGO)
        {
            t.GetComponent<Renderer>().enabled = true;
            t.GetComponent<Collider>().enabled = true;
        }
    }

    public void HideChassis()
    {
        if (trackGO == null)
            return;

        foreach (GameObject g in trackGO)
        {
            g.GetComponent<Renderer>().enabled = false;
            g.GetComponent<Collider>().enabled = false;
        }
    }

    /// <summary>
    /// Toggles only the last gun group found in Start.
    /// </summary>
    public void ShowGun()
    {
        gunGO.GetComponent<Renderer>().enabled = true;
        gunGO.GetComponent<Collider>().enabled = true;
    }

    public void HideGun()
    {
        gunGO.GetComponent<Renderer>().enabled = false;
        gunGO.GetComponent<Collider>().enabled = false;
    }

    /// <summary>
    /// Only groups tagged spaced react, switching both renderer and collider.
    /// </summary>
    public void ShowScreens()
    {
        BroadcastMessage("ShowScreen");
    }

    public void HideScreens()
    {
        BroadcastMessage("HideScreen");
    }

    public void ShowArmor(float thickness)
    {
        BroadcastMessage("ShadeArmor", thickness);
    }

    public void UnshadeAllArmor()
    {
        BroadcastMessage("UnshadeAllArmor_");
    }

    public void ShadeAllArmor()
    {
        BroadcastMessage("ShadeAllArmor_");
    }

    public void HideArmor(float thickness)
    {
        BroadcastMessage("UnshadeArmor", thickness);
    }

    /// <summary>
    /// Flips shading for armour and surveying-device groups of this thickness; gun groups are not
    /// toggled here, whereas Shade and Unshade reach groups of any tag.
    /// </summary>
    public void SwitchArmor(float thickness)
    {
        BroadcastMessage("SwitchArmor_", thickness);
    }

    /// <summary>
    /// Shows or hides, rather than shades, spaced screens of this thickness, going by each group's
    /// own visibility flag.
    /// </summary>
    public void SwitchScreen(float thickness)
    {
        BroadcastMessage("SwitchScreen_", thickness);
    }

    public void UnshadeAllScreens()
    {
        BroadcastMessage("UnshadeAllScreens_");
    }

    public void ShadeAllScreens()
    {
        BroadcastMessage("ShadeAllScreens_");
    }

    /// <summary>
    /// SetColor on a shaded group only stores the colour, so it appears once that group is
    /// unshaded.
    /// </summary>
    private void RecolorTracks()
    {
        if (track == null)
            return;

        foreach (ArmorGroupData a in track)
        {
            a.SetColor(curTrackColor);
        }
    }

    /// <summary>
    /// Regenerates the armour palette for the current hue range, then gives each group the entry at
    /// the index of its thickness in armorThickness; with thicknesses {20, 30, 45}, a group of 30
    /// takes armorColor[1]. A thickness missing from the array is logged and that group keeps its
    /// colour.
    /// </summary>
    private void RecolorArmor()
    {
        if (armor == null || armor.Length <= 0)
            return;

        Global.GenArmorPalette(curHueRange, ref armorColor);

        for (int i = 0; i < armor.Length; i++)
        {
            int idx = ArrayHelper.IndexOf(armorThickness, armor[i].thickness);
            if (idx == -1)
            {
                DevDebug.Log("ERROR: Value " + armor[i].thickness + " not found in array.");
            }
            else
            {
                if (idx >= armorColor.Length)
                {
                    DevDebug.Log("ERROR: Invalid index: " + idx);
                    continue;
                }

                armor[i].SetColor(armorColor[idx]);
            }
        }
    }

    private void RecolorSurveying(Color color)
    {
        if (surveying == null || surveying.Length <= 0)
            return;

        for (int i = 0; i < surveying.Length; i++)
        {
            surveying[i].SetColor(color);
        }
    }

    /// <summary>
    /// Same lookup as RecolorArmor, but against spacedThickness and the palette regenerated from
    /// the current screen colour setting.
    /// </summary>
    private void RecolorSpaced()
    {
        if (spaced == null || spaced.Length <= 0)
            return;

        Global.GenSpacedPalette(curSpacedColor, ref spacedColor);

        for (int i = 0; i < spaced.Length; i++)
        {
            int idx = ArrayHelper.IndexOf(spacedThickness, spaced[i].thickness);
            if (idx == -1)
            {
                DevDebug.Log("ERROR: Value " + spaced[i].thickness + " not found in array.");
            }
            else
            {
                if (idx >= spacedColor.Length)
                {
                    DevDebug.Log("ERROR: Invalid index: " + idx);
                    continue;
                }

                spaced[i].SetColor(spacedColor[idx]);
            }
        }
    }
}
