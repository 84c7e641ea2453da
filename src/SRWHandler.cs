/*
 * Static entry point that lazily creates one 'Screen Resize Watcher' object and turns it on and
 * off, and raises ScreenResizedEvent for subscribers when Invoke is called.
 */
using System;
using UnityEngine;

public static class SRWHandler
{
  private static ScreenResizeWatcher srw;

  public static event Action ScreenResizedEvent;

  static SRWHandler()
  {
    SRWHandler.srw = null;
    // Starting with an empty handler keeps the event non-null, so Invoke can call it without a
    // null check even after all subscribers leave.
    SRWHandler.ScreenResizedEvent = () => { };
    SRWHandler.ScreenResizedEvent += () => { };
  }

  public static void Activate()
  {
    if (SRWHandler.srw != null)
    {
      if (SRWHandler.srw.isActive)
        return;
      SRWHandler.srw.Activate();
    }
    else
    {
      // Only the first activation creates the object; later calls reuse the stored watcher.
      GameObject gameObject = new GameObject();
      if (gameObject == null)
        Main.Terminate("ERROR: 'GameObject' creation failed.");
      gameObject.name = "Screen Resize Watcher";
      SRWHandler.srw = gameObject.AddComponent<ScreenResizeWatcher>();
      if (SRWHandler.srw == null)
        Main.Terminate("ERROR: Component 'ScreenResizeWatcher' add failed.");
      SRWHandler.srw.Activate();
    }
  }

  public static void Deactivate()
  {
    if (SRWHandler.srw == null)
      return;
    SRWHandler.srw.Deactivate();
  }

  public static void Invoke()
  {
    SRWHandler.ScreenResizedEvent();
  }
}
