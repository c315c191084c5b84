/// <summary>
/// Provides the singleton logger instance and names it "AI" on construction.
/// </summary>
public class AILogger : LoggerSingleton<AILogger>
{
    public AILogger()
    {
        SetLoggerName("AI");
    }
}
