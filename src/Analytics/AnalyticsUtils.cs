public static class AnalyticsUtils
{
    /// <summary>
    /// The weapon's id and name id joined by ':'.
    /// </summary>
    public static string GetWeaponStringImpl(Weapon weapon)
    {
        return weapon.Id + ":" + weapon.NameId;
    }
}
