/*
 * Keeps one challenge's id, name key and completion flag, all fixed at construction; ToString
 * looks the name key up in the localized strings.
 */
using Zenmetor.Localization;

/// <summary>A challenge the player can complete in gameplay.</summary>
public class Challenge
{
    public Challenge(string id, string nameId, bool completed)
    {
        Id = id;
        NameId = nameId;
        Completed = completed;
    }

    public string Id { get; private set; }

    public string NameId { get; private set; }

    public bool Completed { get; private set; }

    public override string ToString()
    {
        return Strings.GetString(NameId);
    }
}
