using Zenmetor.Localization;

/// <summary>The player's weapons and equipment.</summary>
public class WeaponKitScreen : ScreenBase
{
    public override string Name
    {
        get { return Strings.GetString("WEAPON KIT"); }
    }
}
