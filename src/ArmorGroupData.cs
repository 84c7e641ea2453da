using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class ArmorGroupData : MonoBehaviour
{
    /// <summary>
    /// Shared by all groups. Shade() only records the current colour as the regular one when the
    /// group is not shaded yet, so shading twice never overwrites the saved colour.
    /// </summary>
    static private Color shadedColor = Color.white;

    public float thickness;

    private MeshRenderer meshRenderer;
    private Color regularColor;
    private bool isShaded;
    private bool isShowed;

    private void Start()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
        isShowed = true;
    }

    /// <summary>
    /// While shaded, the new colour is only stored, so the next Unshade() shows it and the
    /// highlight stays visible until then.
    /// </summary>
    public void SetColor(Color color)
    {
        if (isShaded == true)
        {
            regularColor = color;
            return;
        }

        meshRenderer.material.color = color;
    }


    public void ShowScreen()
    {
        if (tag == "spaced")
        {
            GetComponent<Renderer>().enabled = true;
            GetComponent<Collider>().enabled = true;

            isShowed = true;
        }
    }

    public void HideScreen()
    {
        if (tag == "spaced")
        {
            GetComponent<Renderer>().enabled = false;
            GetComponent<Collider>().enabled = false;

            isShowed = false;
        }
    }

    /// <summary>
    /// If the group is already shaded, regularColor keeps its earlier value. This is what makes a
    /// repeated Shade() harmless.
    /// </summary>
    private void Shade()
    {
        if (isShaded == false)
            regularColor = meshRenderer.material.color;

        meshRenderer.material.color = shadedColor;

        isShaded = true;
    }

    private void Unshade()
    {
        // A group that was never shaded has no saved colour and keeps its own.
        if (isShaded == false)
            return;

        meshRenderer.material.color = regularColor;

        isShaded = false;
    }

    /// <summary>
    /// Uses exact float equality and checks no tag, so every group of any tag with exactly this
    /// thickness is shaded.
    /// </summary>
    public void ShadeArmor(float thickness)
    {
        if (this.thickness == thickness)
            Shade();
    }

    public void UnshadeArmor(float thickness)
    {
        if (this.thickness == thickness)
            Unshade();
    }
    public void ShadeAllArmor_()
    {
        if (tag == "armor" || tag == "surveyingDevice")
            Shade();
    }

    public void UnshadeAllArmor_()
    {
        if (tag == "armor" || tag == "surveyingDevice")
            Unshade();
    }

    /// <summary>
    /// Toggles the shade of armour and surveying-device groups whose thickness matches exactly.
    /// Other tags are ignored.
    /// </summary>
    public void SwitchArmor_(float thickness)
    {
        if (tag == "armor" || tag == "surveyingDevice")
        {
            if (this.thickness != thickness)
                return;
        
            if (isShaded)
                Unshade();
            else
                Shade();
        }
    }

    public void ShadeAllScreens_()
    {
        if (tag == "spaced")
            Shade();
    }

    public void UnshadeAllScreens_()
    {
        if (tag == "spaced")
            Unshade();
    }

    /// <summary>
    /// Screens are toggled by hiding, not shading. Disabling the collider too keeps hidden screens
    /// out of raycasts.
    /// </summary>
    public void SwitchScreen_(float thickness)
    {
        if (tag == "spaced" && this.thickness == thickness)
        {
            if (isShowed == true)
                HideScreen();
            else
                ShowScreen();
        }
    }

}
