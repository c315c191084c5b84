using Zenmetor.Plugins.ASocial;

/// <summary>
/// The feed post texts and the login state, which follows the SDK's login results once
/// ExternalComponents.Init has hooked OnLogin at boot.
/// </summary>
public static class FacebookManager
{
    public static string post_caption = "A free shooter for Android";
    public static string post_description = "Take the contracts, clear the levels, top the leaderboards.";
    public static string post_name = "Play it now for free";

    private static bool _loggedIn;

    public static bool IsLoggedIn()
    {
        return _loggedIn;
    }

    internal static void OnLogin(object sender, FacebookEventArgs args)
    {
        _loggedIn = args.GetStatus() == FacebookEventArgs.FaceBookLoginStatus.CONNECTED;
    }
}
