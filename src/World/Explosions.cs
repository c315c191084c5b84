using UnityEngine;

/// <summary>
/// Explosions of the scene; each is logged with its distance from the camera.
/// </summary>
public class Explosions
{
    public void Explode(Vector3 position, Vector3 cameraPosition)
    {
        Debug.Log("Explosion at " + position + ", " + Vector3.Distance(position, cameraPosition) + " from the camera");
    }
}
