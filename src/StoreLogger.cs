/*
 * On-screen store log: Log appends lines to a static text buffer when logging was enabled in the
 * inspector, and OnGUI draws Show/Hide and Clear buttons and, when shown, the buffer. Layout
 * rectangles are kept in relative units and converted with MyGUI.GetAbsoluteRect at start and on
 * every screen resize.
 */
using UnityEngine;

public class StoreLogger : MonoBehaviour
{
  [SerializeField]
  private bool enableLog;
  private static bool enableLog_;
  private static Rect relLogRect;
  private static Rect absLogRect;
  private const float elementHeight = 12.5f;
  private const float elementWidth = 25f;
  private const float offset = 3.125f;
  private static Rect relLogBtnRect;
  private static Rect absLogBtnRect;
  private static readonly string[] logBtnText;
  private static string text;
  private static bool showLog;

  static StoreLogger()
  {
    StoreLogger.relLogRect = new Rect(StoreLogger.offset, 53.125f, 93.75f, 28.125f);
    StoreLogger.relLogBtnRect = new Rect(StoreLogger.offset, 84.375f, StoreLogger.elementWidth, StoreLogger.elementHeight);
    StoreLogger.logBtnText = new string[2]
    {
      "Show/Hide",
      "Clear"
    };
    StoreLogger.text = string.Empty;
  }

  private void Awake()
  {
  }

  private void Start()
  {
    this.OnScreenResized();
    SRWHandler.ScreenResizedEvent += this.OnScreenResized;
  }

  private void OnEnable()
  {
    // Copies the inspector flag into static state so static Log can read it; logging stays off
    // until some instance is enabled.
    StoreLogger.enableLog_ = this.enableLog;
  }

  private void OnDestroy()
  {
    // Needed because the static event would otherwise keep calling this destroyed component.
    SRWHandler.ScreenResizedEvent -= this.OnScreenResized;
  }

  public static void Log(string log)
  {
    if (!StoreLogger.enableLog_)
      return;
    // Each entry is prefixed with a newline, so the buffer starts with an empty line.
    StoreLogger.text = StoreLogger.text + "\n" + log;
  }

  private void OnGUI()
  {
    if (StoreLogger.showLog)
    {
      GUI.depth = 1;
      GUI.TextArea(StoreLogger.absLogRect, StoreLogger.text);
    }
    // Passing -1 leaves no button highlighted; a button index comes back only on the frame it is
    // clicked, so each click toggles or clears once.
    switch (GUI.SelectionGrid(StoreLogger.absLogBtnRect, -1, StoreLogger.logBtnText, 2))
    {
      case -1:
        break;
      case 0:
        StoreLogger.showLog = !StoreLogger.showLog;
        break;
      case 1:
        StoreLogger.text = string.Empty;
        break;
    }
  }

  private void OnScreenResized()
  {
    StoreLogger.absLogRect = MyGUI.GetAbsoluteRect(StoreLogger.relLogRect);
    StoreLogger.absLogBtnRect = MyGUI.GetAbsoluteRect(StoreLogger.relLogBtnRect);
  }
}
