using UnityEngine;

/// <summary>Holds the running mission's objective and closes the mission when gameplay ends.</summary>
public class ObjectiveManager : MonoBehaviour
{
    public Objective Objective { get; private set; }

    public void CreateObjectiveByName(string name)
    {
        Objective = new Objective(name);
    }

    /// <summary>
    /// Sets the objective's result, keeps the mission as the last one played, pays a special run's
    /// rewards and ends the mission.
    /// </summary>
    public void OnGameplayEnd()
    {
        Objective.SetMissionResult();
        MissionManager missionManager = Singleton.MissionManager;
        missionManager.OnMissionEnded();
        if (missionManager.ActiveMission.IsEndlessSpecial)
        {
            missionManager.EndLessManager.OnSpecialMissionEnded();
        }
        Singleton.Stats.SetInMission(false);
        Debug.Log("[ObjectiveManager] Gameplay ended: " + Objective.Name);
    }
}
