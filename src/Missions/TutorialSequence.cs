/// <summary>The tutorial flag as the tutorial scene names it; the same as Singleton.Tutorial.InProgress.</summary>
public class TutorialSequence
{
    public static bool TutorialInProgress
    {
        get { return Singleton.Tutorial.InProgress; }
    }
}
