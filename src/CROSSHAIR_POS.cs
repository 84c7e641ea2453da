/// <summary>
/// Two-value choice of crosshair side: LEFT first, then RIGHT.
/// </summary>
public enum CROSSHAIR_POS
{
  LEFT,
  RIGHT,
}
