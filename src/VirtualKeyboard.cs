/*
 * Opens the platform touch-screen keyboard and delivers its final text to a callback. Open stores
 * the keyboard and callback in static fields and enables the component placed in the scene, whose
 * Update then polls until the keyboard finishes or is cancelled and disables itself again. Only
 * one keyboard can be pending at a time.
 */
using UnityEngine;

public class VirtualKeyboard : MonoBehaviour
{
  private static TouchScreenKeyboard keyboard;
  private static KeyboardInputCallback callback;
  private static VirtualKeyboard behaviour;

  public static void Open(string textHolder, KeyboardInputCallback callback)
  {
    if (!TouchScreenKeyboard.isSupported)
    {
      DevDebug.Log("Touch Screen Keyboard is not supported.");
    }
    else
    {
      if (VirtualKeyboard.keyboard != null)
      {
        DevDebug.Log("Virtual Keyboard is already opened.");
      }
      else
      {
        // Starts with empty text and shows textHolder, or nothing for null, as the placeholder;
        // autocorrection is on, while multiline, secure and alert input are off.
        VirtualKeyboard.keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.NumbersAndPunctuation, true, false, false, false, textHolder != null ? textHolder : string.Empty);
        if (VirtualKeyboard.keyboard == null)
        {
          DevDebug.Log("ERROR: Failed to open Virtual Keyboard.");
        }
        else
        {
          VirtualKeyboard.callback = callback;
          // Needs Start to have run on a scene instance first, since behaviour is only set there.
          VirtualKeyboard.behaviour.enabled = true;
        }
      }
    }
  }

  private void Start()
  {
    VirtualKeyboard.behaviour = this;
  }

  /// <summary>
  /// Polls the keyboard each frame. Done passes its text to the callback; a cancel, which may
  /// report done as well, clears the keyboard without calling it.
  /// </summary>
  private void Update()
  {
    // With nothing pending, polling stops until Open enables the component again.
    if (VirtualKeyboard.keyboard == null)
      VirtualKeyboard.behaviour.enabled = false;
    else if (VirtualKeyboard.keyboard.done && !VirtualKeyboard.keyboard.wasCanceled)
    {
      if (VirtualKeyboard.callback != null)
        VirtualKeyboard.callback(VirtualKeyboard.keyboard.text);
      VirtualKeyboard.keyboard = null;
      VirtualKeyboard.behaviour.enabled = false;
    }
    else
    {
      if (!VirtualKeyboard.keyboard.wasCanceled)
        return;
      VirtualKeyboard.keyboard = null;
      VirtualKeyboard.behaviour.enabled = false;
    }
  }
}
