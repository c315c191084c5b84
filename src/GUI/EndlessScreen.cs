/*
 * Gives the screen the localized ENDLESS string as its name.
 */
using Zenmetor.Localization;

/// <summary>The endless modes.</summary>
public class EndlessScreen : ScreenBase
{
    public override string Name
    {
        get { return Strings.GetString("ENDLESS"); }
    }
}
