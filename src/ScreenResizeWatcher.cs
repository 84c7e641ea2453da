using UnityEngine;

/// <summary>
/// While active, compares the screen size each frame with the last seen and raises
/// SRWHandler.Invoke() when it changes.
/// </summary>
public class ScreenResizeWatcher : MonoBehaviour
{
    private int width;
    private int height;

    public bool isActive { get; private set; }

    public void Activate()
    {
        width = Screen.width;
        height = Screen.height;
        isActive = true;
    }

    public void Deactivate()
    {
        isActive = false;
    }

    private void Update()
    {
        if (!isActive || (width == Screen.width && height == Screen.height))
            return;

        width = Screen.width;
        height = Screen.height;
        SRWHandler.Invoke();
    }
}
