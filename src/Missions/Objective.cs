/// <summary>The goal of the running mission, made by name from the mission's objective.</summary>
public class Objective
{
    public Objective(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }

    /// <summary>True once the mission has ended and its result is known.</summary>
    public bool WasMissionResultSetted { get; private set; }

    internal void SetMissionResult()
    {
        WasMissionResultSetted = true;
    }
}
