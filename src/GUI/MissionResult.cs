using UnityEngine;

/// <summary>A mission's result screen; confirming it ends the gameplay and goes back to the menus.</summary>
public class MissionResult : MonoBehaviour
{
    public void OnOKButtonPressed()
    {
        if (Singleton.Stats.IsInMission)
        {
            Singleton.OnGameplayEnd();
        }
        Loading.Load("GUI");
    }
}
