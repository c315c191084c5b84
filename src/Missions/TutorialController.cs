using UnityEngine;

/// <summary>
/// The tutorial runs from a fresh save until Complete() is called; that is saved
/// ("Tutorial.Completed").
/// </summary>
public class TutorialController : MonoBehaviour
{
    private const string COMPLETED_KEY = "Tutorial.Completed";

    private bool _completed;

    public bool InProgress
    {
        get { return !_completed; }
    }

    private void Awake()
    {
        _completed = StorageHelper.ReadBool(COMPLETED_KEY, false);
    }

    public void Complete()
    {
        if (_completed)
        {
            return;
        }
        _completed = true;
        StorageManagerCached.WriteCached(COMPLETED_KEY, true);
        TutorialAnalytics.TutorialFinished();
        TutorialAnalytics.HookButtonsAfterTutorialFinished();
    }
}
