using UnityEngine;

/// <summary>Results of an endless run; leaving them ends the gameplay and goes back to the menus.</summary>
public class EndlessResultsPopup : MonoBehaviour
{
    public bool isWin;

    public void OnExit()
    {
        if (Singleton.Stats.IsInMission)
        {
            Singleton.OnGameplayEnd();
        }
        Loading.Load("GUI");
    }
}
