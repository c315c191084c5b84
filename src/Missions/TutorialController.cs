using UnityEngine;

/// <summary>
/// The tutorial runs until the save holds it as completed ("Tutorial.Completed").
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
}
