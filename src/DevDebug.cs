/*
 * Logging delegate that, on its first call, swaps itself for Debug.Log in debug builds or a no-op
 * otherwise.
 */
using UnityEngine;


public class DevDebug
{
	public static VoidDelegate Log = InitLog;

	private static void InitLog(object obj)
	{
		if (Debug.isDebugBuild)
		{
			Log = DevLog;
		}
		else
		{
			Log = ReleaseLog;
		}

		Log(obj);
	}

	private static void DevLog(object obj)
	{
		Debug.Log(obj);
	}

	private static void ReleaseLog(object obj)
	{ }
}
