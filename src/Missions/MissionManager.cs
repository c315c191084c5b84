using UnityEngine;

/// <summary>
/// Holds the mission to play (set by EndLessManager.SetMissionAsActive), loads its level and keeps
/// what the last mission left for the menus.
/// </summary>
public class MissionManager : MonoBehaviour
{
    /// <summary>A playable mission; its level is named like its id.</summary>
    public class Mission
    {
        public Mission(string id, string objective, EndLessMissionType endlessType, bool isTryBeforeBuy)
        {
            Id = id;
            Objective = objective;
            EndlessType = endlessType;
            IsTryBeforeBuy = isTryBeforeBuy;
        }

        public string Id { get; private set; }

        public string Objective { get; private set; }

        public EndLessMissionType EndlessType { get; private set; }

        public bool IsTryBeforeBuy { get; private set; }

        public bool IsEndlessSpecial
        {
            get { return EndlessType == EndLessMissionType.Special; }
        }
    }

    private EndLessMissionTemplateManager _endLessManager;

    public EndLessMissionTemplateManager EndLessManager
    {
        get { return _endLessManager; }
    }

    public Mission ActiveMission { get; internal set; }

    public EndLessMissionType LastMissionEndlessType { get; private set; }

    public MissionScreen.MissionResult LastMissionObjectiveResult { get; private set; }

    public string LastCompletedMissionId { get; private set; }

    private void Awake()
    {
        _endLessManager = new EndLessMissionTemplateManager(this);
        LastMissionEndlessType = EndLessMissionType.None;
        LastMissionObjectiveResult = MissionScreen.MissionResult.None;
    }

    /// <summary>
    /// Marks the mission as running, empties the challenges completed in the last gameplay and
    /// loads its level (named like the mission id).
    /// </summary>
    public void LoadActiveMission()
    {
        Debug.Log("[MissionManager] Loading mission " + ActiveMission.Id);
        Singleton.Stats.SetInMission(true);
        World.GetChallengesCompletedInGameplay().Clear();
        Application.LoadLevel(ActiveMission.Id);
    }

    /// <summary>
    /// Run when the hub shows: a mission left without OnGameplayEnd no longer counts as running,
    /// and the special mission goes once its event is gone.
    /// </summary>
    public void MakeConsistent()
    {
        if (Singleton.Stats.IsInMission)
        {
            Singleton.Stats.SetInMission(false);
        }
        _endLessManager.DropSpecialMissionWithoutEvent();
    }

    internal void OnMissionEnded()
    {
        LastMissionEndlessType = ActiveMission.EndlessType;
        LastCompletedMissionId = ActiveMission.Id;
        // Endless objectives end on the score, without a win or loss result.
        LastMissionObjectiveResult = MissionScreen.MissionResult.None;
    }
}
