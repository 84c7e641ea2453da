/*
 * A value for the surface a ray struck: its tag, the nominal thickness taken from the object's
 * ArmorGroupData, and the hit normal. Create builds it from a RaycastHit and returns the shared
 * invalid value (empty tag, zero thickness) when the collider, its object or the component is
 * missing. TryPenetrate asks ArmorCalculator for the thickness seen at a given angle and compares
 * it with a shell's penetration.
 */
using UnityEngine;

public struct Armor
{
    public static Armor invalid = new Armor(string.Empty, 0.0f, Vector3.zero);
    public string Tag;
    public float Thickness;
    public Vector3 Normal;
    public Armor(string tag, float thickness, Vector3 normal)
    {
        Tag = tag;
        Thickness = thickness;
        Normal = normal;
    }
    public static Armor Create(ref RaycastHit hit)
    {
        if (hit.collider == null)
        {
            DevDebug.Log("ERROR: RaycastHit 'collider' field is null.");
            return invalid;
        }

        GameObject obj = hit.collider.gameObject;
        if (obj == null)
        {
            DevDebug.Log("ERROR: Collider 'gameObject' field is null.");
            return invalid;
        }

        ArmorGroupData groupData = obj.GetComponent<ArmorGroupData>();
        if (groupData == null)
        {
            DevDebug.Log("ERROR: GameObject has no 'ArmorGroupData' component.");
            return invalid;
        }

        return new Armor(obj.tag, groupData.thickness, hit.normal);
    }
    private float GenEffectiveThickness(float angle)
    {
        return ArmorCalculator.EffectiveThickness(Tag, Thickness, angle);
    }
    public bool TryPenetrate(float angle, float penetration, out float residualPenetration)
    {
        // Example: penetration 50 against thickness 20 at 60 degrees (effective 40) leaves 10 and
        // returns true; a remainder of exactly 0 counts as stopped, with residual 0.
        float pen = penetration - GenEffectiveThickness(angle);
        if (pen > 0.0f)
        {
            residualPenetration = pen;
            return true;
        }
        residualPenetration = 0.0f;
        return false;
    }
    public bool IsOuterModule
    {
        get
        {
            return Tag == "gun" || Tag == "surveyingDevice" || Tag == "track";
        }
    }
}
