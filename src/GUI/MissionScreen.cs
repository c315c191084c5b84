/// <summary>Base of the missions screen; holds how the last mission's objective ended.</summary>
public abstract class MissionScreen : ScreenBase
{
    public enum MissionResult
    {
        None
    }
}
