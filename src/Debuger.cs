/*
 * Holds a global debug flag; Log forwards to Debug.Log only while it is true.
 */
using UnityEngine;

public class Debuger : MonoBehaviour
{
	
	public static bool isDebugMode = false;
	public static void Log(string msg)
	{
		if (isDebugMode) Debug.Log(msg);
	}
}
