/*
 * Calls a named Java method on the current Android activity, taken from
 * UnityPlayer.currentActivity, with no argument or one string argument.
 */
using System;
using UnityEngine;

public class CallAndroidUtil : MonoBehaviour {

	public static void CallAndroid(String method){ 
		 
		// The using blocks dispose the Java class and activity references after each call.
		using(AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{ 
			using(AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity")) 
			{ 				
				currentActivity.Call(method); 
			} 
		} 
	} 
	
	public static void CallAndroid(String method, String message){ 
	 
		using(AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{ 
			using(AndroidJavaObject currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity")) 
			{ 				
				currentActivity.Call(method, message); 
			} 
		} 
	} 
}
