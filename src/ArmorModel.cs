/*
 * Holds a vehicle armour model as a description plus an array of modules, and turns it into a
 * scene object, into bytes and back. Create copies a module list into a new model. FromByteArray
 * and ToByteArray share one layout: an int length and the description bytes, an int module count,
 * then an int length and the bytes for each module. Instantiate spawns a prefab, collects the
 * model's sorted unique thicknesses, builds colour palettes for them, hands those to each module
 * and nests the gun under the turret. The thickness helpers fold per-module values into model-wide
 * minimums, maximums and sorted sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArmorModel
{
    public ArmorModelDesc desc;
    public ArmorModule[] module;

    private ArmorModel()
    {
    }

    /// <summary>
    /// Returns null when either argument is null. The modules are copied into a fresh array, so
    /// later changes to the caller's list do not reach the model, though the ArmorModule objects
    /// themselves are shared.
    /// </summary>
    static public ArmorModel Create(List<ArmorModule> module, ArmorModelDesc desc)
    {
        if (module == null || desc == null)
        {
            DevDebug.Log("ERROR: 'module' or 'desc' is null.");
            return null;
        }

        ArmorModel armor = new ArmorModel();
        if (armor == null)
            return null;

        armor.module = new ArmorModule[module.Count];
        if (armor.module == null)
            return null;

        for (int i = 0; i < armor.module.Length; i++)
            armor.module[i] = module[i];

        armor.desc = desc;

        return armor;
    }

    public GameObject Instantiate(Vector3 position, HueRange hueRange, Color32 trackColor, ArmorScreenColor amColor)
    {
        GameObject prefab = Resources.Load<GameObject>("Prefabs/DefaultArmorModel");
        if (prefab == null)
        {
            DevDebug.Log("ERROR: Failed to load prefab.");
            return null;
        }

        GameObject model = GameObject.Instantiate(prefab, position, Quaternion.identity);
        if (model == null)
        {
            DevDebug.Log("ERROR: Failed to instantiate prefab.");
            return null;
        }

        if (desc != null && desc.name != null)
            model.name = desc.name; 

        // From here on every failure destroys the spawned object before returning null, so a
        // caller never gets a half-built model back.
        ArmorModelData data = model.GetComponent<ArmorModelData>();
        if (data == null)
        {
            DevDebug.Log("ERROR: Game object has no 'ArmorModelData' component.");
            GameObject.Destroy(model);
            return null;
        }

        // Gun and surveying-device plates are counted with the armour, so their thicknesses get
        // armour palette colours, while spaced screens get their own list and palette. Both arrays
        // come back sorted ascending and each palette is built from its array.
        data.armorThickness = GetUniqueThicknessArray("armor", "gun", "surveyingDevice");
        data.spacedThickness = GetUniqueThicknessArray("spaced");
        if (data.armorThickness == null || data.spacedThickness == null)
        {
            DevDebug.Log("ERROR: 'armorThickness' and/or 'screenThickness' are/is null.");
            GameObject.Destroy(model);
            return null;
        }

        data.armorColor = Global.GenArmorPalette(data.armorThickness, hueRange);
        data.spacedColor = Global.GenScreenPalette(data.spacedThickness, amColor);
        if (data.armorColor == null)
        {
            DevDebug.Log("ERROR: 'armorColor' is null.");
            GameObject.Destroy(model);
            return null;
        }
        if (data.spacedColor == null)
        {
            DevDebug.Log("ERROR: 'screenColor' is null.");
            GameObject.Destroy(model);
            return null;
        }

        Transform turret = null;
        Transform gun = null;
        // Each module is parented to the root as it is spawned. If several modules carry the gun
        // tag, the last one is the gun that ends up nested under the turret.
        for (int i = 0; i < module.Length; i++)
        {
            GameObject m = module[i].Instantiate(trackColor, data.armorColor,
                data.spacedColor, data.armorThickness, data.spacedThickness);

            m.transform.parent = model.transform;

            if (m.tag == ArmorModule.id_Gun)
            {
                gun = m.transform;

                ArmorModuleData moduleData = m.GetComponent<ArmorModuleData>();
                if (moduleData == null)
                {
                    DevDebug.Log("ERROR: Game object has no 'ArmorModuleData' component.");
                    GameObject.Destroy(model);
                    return null;
                }

                moduleData.rotLimit = module[i].turretRot;

                // Elevation limits are copied only for module data of version 1 or later; older
                // modules leave minElevation and maxElevation untouched.
                if (module[i].version >= 1)
                {
                    moduleData.minElevation = module[i].minPitches;
                    moduleData.maxElevation = module[i].maxPitches;
                }
            }
            else if (m.tag == ArmorModule.id_Turret)
            {
                turret = m.transform;
            }
        }

        // The gun is reparented under the turret only when both were found, so turning the turret
        // carries the gun; otherwise each stays a direct child of the root.
        if (turret != null && gun != null)
            gun.parent = turret;

        return model;
    }

    static public ArmorModel FromByteArray(byte[] b)
    {
        ByteArrayReader reader = new ByteArrayReader(b, 0);
        if (!reader.IsValid)
            return null;

        // Skips the int length prefix that ToByteArray writes before the description bytes.
        reader.ReadInt();

        ArmorModel armor = new ArmorModel();
        armor.desc = ArmorModelDesc.FromByteArrayReader(ref reader);
        if (armor.desc == null)
            return null;

        int size = reader.ReadInt();
        armor.module = new ArmorModule[size];
        if (armor.module == null)
            return null;

        for (int i = 0; i < size; i++)
        {
            // Skips the length prefix that ToByteArray writes before each module's bytes.
            reader.ReadInt();

            armor.module[i] = ArmorModule.FromByteArrayReader(ref reader);
        }

        return armor;
    }

    public byte[] ToByteArray()
    {
        byte[] descData = desc.ToByteArray();

        ByteContainer container = ByteContainer.Create();
        if (descData == null || container == null)
            return null;

        // A null from any module below aborts the whole result with null rather than writing a
        // partial layout.
        container.Push(System.BitConverter.GetBytes(descData.Length));
        container.Push(descData);

        byte[] moduleLen = System.BitConverter.GetBytes(module.Length);
        if (moduleLen == null)
            return null;

        container.Push(moduleLen);

        for (int i = 0; i < module.Length; i++)
        {
            byte[] m = module[i].ToByteArray();
            if (m == null)
                return null;
            container.Push(m.Length.ToByteArray());
            container.Push(m);
        }

        return container.GetBytes();
    }

    /// <summary>
    /// With no modules this returns positive infinity, and GetMaxThickness returns negative
    /// infinity, rather than an error. The screen variants fold each module's screen values the
    /// same way.
    /// </summary>
    public float GetMinThickness()
    {
        float t = float.PositiveInfinity;
        for (int i = 0; i < module.Length; i++)
        {
            float tt = module[i].GetMinThickness();
            if (tt < t)
                t = tt;
        }

        return t;
    }

    public float GetMaxThickness()
    {
        float t = float.NegativeInfinity;
        for (int i = 0; i < module.Length; i++)
        {
            float tt = module[i].GetMaxThickness();
            if (tt > t)
                t = tt;
        }

        return t;
    }

    public float GetMinScreenThickness()
    {
        float t = float.PositiveInfinity;
        for (int i = 0; i < module.Length; i++)
        {
            float tt = module[i].GetMinScreenThickness();
            if (tt < t)
                t = tt;
        }

        return t;
    }

    public float GetMaxScreenThickness()
    {
        float t = float.NegativeInfinity;
        for (int i = 0; i < module.Length; i++)
        {
            float tt = module[i].GetMaxScreenThickness();
            if (tt > t)
                t = tt;
        }

        return t;
    }

    /// <summary>
    /// Merges each module's unique thicknesses for the given tags, dropping repeats by exact float
    /// equality, then sorts ascending. Example: modules yielding {45, 20} and {30, 45} give {20,
    /// 30, 45}. Any module returning null makes the whole call return null.
    /// </summary>
    public List<float> GetUniqueThicknessList(params string[] identifiers)
    {
        List<float> data = new List<float>();
        if (data == null)
            return null;

        for (int i = 0; i < module.Length; i++)
        {
            List<float> m = module[i].GetUniqueThicknessList(identifiers);
            if (m == null)
                return null;

            for (int j = 0; j < m.Count; j++)
            {
                if (!data.Contains(m[j]))
                    data.Add(m[j]);
            }
        }

        data.Sort();

        return data;
    }

    /// <summary>
    /// Same merge into a caller-owned list, which is cleared first. If a module returns null, false
    /// comes back and the list keeps whatever was merged before it.
    /// </summary>
    public bool GetUniqueThicknessList(List<float> list, params string[] identifiers)
    {
        if (list == null)
            return false;

        list.Clear();

        for (int i = 0; i < module.Length; i++)
        {
            List<float> m = module[i].GetUniqueThicknessList(identifiers);
            if (m == null)
                return false;

            for (int j = 0; j < m.Count; j++)
            {
                if (!list.Contains(m[j]))
                    list.Add(m[j]);
            }
        }

        list.Sort();

        return true;
    }

    public float[] GetUniqueThicknessArray(params string[] identifiers)
    {
        List<float> list = GetUniqueThicknessList(identifiers);
        if (list == null)
            return null;

        return list.ToArray();
    }



    /// <summary>
    /// False when the module array is null; otherwise true as soon as any module reports a screen.
    /// </summary>
    public bool HasScreen()
    {
        if (module == null)
            return false;

        for (int i = 0; i < module.Length; i++)
        {
            if (module[i].HasScreen())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Joins the description fields with '%', writing kind as its byte value; for example name X,
    /// nation 1, type 2, level 3 and kind 0 give "X%1%2%3%0".
    /// </summary>
    private string GenFileName()
    {
        return desc.name + "%" +
               desc.nationID + "%" +
               desc.typeID + "%" +
               desc.level + "%" +
               ((byte)desc.kind).ToString();
    }

    /// <summary>
    /// Builds the same '%'-joined string as GenFileName and passes it through
    /// SimpleCrypter.Encrypt.
    /// </summary>
    private string GenEncryptedFileName()
    {
        return SimpleCrypter.Encrypt(desc.name + "%" +
               desc.nationID + "%" +
               desc.typeID + "%" +
               desc.level + "%" +
               ((byte)desc.kind).ToString());
    }
}
