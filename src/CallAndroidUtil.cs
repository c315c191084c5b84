using System;
using UnityEngine;

public class CallAndroidUtil : MonoBehaviour {

	public static void CallAndroid(String method){ 
		 
		using(AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{ 
			using(AndroidJavaObject object1 = class1.GetStatic<AndroidJavaObject>("currentActivity")) 
			{ 				
				object1.Call(method); 
			} 
		} 
	} 
	
	public static void CallAndroid(String method, String message){ 
	 
		using(AndroidJavaClass class1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) 
		{ 
			using(AndroidJavaObject object1 = class1.GetStatic<AndroidJavaObject>("currentActivity")) 
			{ 				
				object1.Call(method, message); 
			} 
		} 
	} 
}
