
/// <summary>
/// A singleton logger whose constructor sets its name to "Package.StoreFront".
/// </summary>
public class StoreFrontLogger : LoggerSingleton<StoreFrontLogger> {
    public StoreFrontLogger() {
        SetLoggerName("Package.StoreFront");
    }
}
