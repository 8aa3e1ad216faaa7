using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
/// <summary>
/// Log, warning and error calls are dropped at compile time in builds without DEBUG.
/// </summary>
public class DebugLogWrapper {

	// Calls to this are stripped from builds without DEBUG defined
	[Conditional("DEBUG")]
	public static void Log(object LogMsg)
	{
		Debug.Log(LogMsg);
	}

	// Calls to this are stripped from builds without DEBUG defined
	[Conditional("DEBUG")]
	public static void LogWarning(object LogMsg)
	{
		Debug.LogWarning(LogMsg);
	}

	// Calls to this are stripped from builds without DEBUG defined
	[Conditional("DEBUG")]
	public static void LogError(object LogMsg)
	{
		Debug.LogError(LogMsg);
	}

}
