/*
 * Applies the inspector-set TargetFrameRate to the engine once, when the object wakes.
 */
using UnityEngine;

public class FrameRate : MonoBehaviour
{
	public int TargetFrameRate = 300;

	void Awake()
	{
		Application.targetFrameRate = TargetFrameRate;
	}
}
