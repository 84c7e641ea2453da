/*
 * Creates one material per armor thickness level, all using ArmorGroupShader2, with hues spread
 * evenly from hueRange.min to hueRange.max. The shader is looked up once in the static
 * constructor.
 */
using UnityEngine;

public class MaterialGenerator
{
    private static Shader shader;

    static MaterialGenerator()
    {
        shader = Shader.Find("Custom/ArmorGroupShader2");
        if (shader == null)
        {
            Main.Terminate("ERROR: Shader 'Custom/ArmorGroupShader2' not found.");
        }
    }

    public static Material[] GetArmorMaterials(int nThicknesses, HueRange hueRange)
    {
        // Zero or negative counts produce null rather than an empty array.
        if (nThicknesses <= 0) return null;

        Material[] materials = new Material[nThicknesses];
        if (materials == null) return null;

        // A single level cannot be spread across a range, so it takes the midpoint hue.
        if (nThicknesses == 1)
        {
            materials[0] = new Material(shader);
            if (materials[0] == null) return null;
            materials[0].color = HueRange.ToColor(hueRange.mid);
            return materials;
        }

        // Spreads the hues evenly across the range, with one step between each pair of neighbors.
        // Example: min 0, max 0.5, three levels gives a step of 0.25 and hues 0, 0.25, 0.5.
        float deltaHue =
            (hueRange.max - hueRange.min) /
            (nThicknesses - 1);

        for (int i = 0; i < materials.Length; i++)
        {
            materials[i] = new Material(shader);
            if (materials[i] == null)
            {
                return null;
            }
            // Index 0 gets hueRange.min and the last index gets hueRange.max.
            float hue = hueRange.min + deltaHue * i;
            materials[i].color = HueRange.ToColor(hue);
        }

        return materials;
    }
}
