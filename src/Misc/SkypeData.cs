/// <summary>
/// What a SkypeScene shows.
/// </summary>
public class SkypeData
{
    public string MovieFilename;
}
