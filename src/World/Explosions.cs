using UnityEngine;

/// <summary>
/// Explosions of the scene: counts them and keeps the last one.
/// </summary>
public class Explosions
{
    public int Count { get; private set; }
    public Vector3 LastPosition { get; private set; }

    public void Explode(Vector3 position, Vector3 cameraPosition)
    {
        Count++;
        LastPosition = position;
        Debug.Log("Explosion at " + position + ", " + Vector3.Distance(position, cameraPosition) + " from the camera");
    }
}
