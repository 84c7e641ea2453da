/// <summary>
/// Maps a shell type name to one of four shared ShellData instances. "HE", "HESH" and "HE/HESH"
/// share one entry, and any other name, null included, falls back to AP.
/// </summary>
public static class Shell
{
	public static ShellData GetByType(string type)
	{
		switch (type)
		{
		case "AP":
			return Shell.AP;
		case "APCR":
			return Shell.APCR;
		case "HE":
		case "HESH":
		case "HE/HESH":
			return Shell.HE_HESH;
		case "HEAT":
			return Shell.HEAT;
		default:
			return Shell.AP;
		}
	}

	public static readonly ShellData AP = new ShellData("AP", 5f, 70f, 0.25f, false, false, true);

	public static readonly ShellData APCR = new ShellData("APCR", 2f, 70f, 0.25f, false, false, true);

	public static readonly ShellData HE_HESH = new ShellData("HE/HESH", 0f, 99.9f, 0f, true, true, false);

	public static readonly ShellData HEAT = new ShellData("HEAT", 0f, 85f, 0f, false, false, false);
}
