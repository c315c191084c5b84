/// <summary>
/// The endless mode of a mission. None: the last mission was not an endless one (or none was
/// played yet).
/// </summary>
public enum EndLessMissionType
{
    None,
    Ground,
    Sniper,
    Combined,
    Special
}
