/// <summary>
/// Kontagent events of the special (time-limited) endless event: its name id, and the score at
/// the end.
/// </summary>
public static class SpecialAnalyticsKontagent
{
    public static void LogStart()
    {
        KontagentHelper.LogEvent("SPECIAL_EVENT", "START", EndLessManager.SpecialEvent.NameId, PlayerLevel);
    }

    public static void LogComplete()
    {
        Zenmetor.Kontagent.Kontagent.LogEvent("SPECIAL_EVENT", "COMPLETE", EndLessManager.SpecialEvent.NameId, null,
            PlayerLevel, EndLessManager.EndlessSpecialScore);
    }

    private static EndLessMissionTemplateManager EndLessManager
    {
        get { return Singleton.MissionManager.EndLessManager; }
    }

    private static int PlayerLevel
    {
        get { return Singleton.Created ? Singleton.Player.Level : 0; }
    }
}
