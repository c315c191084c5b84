using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Touches the textures of an object's renderers once and keeps them referenced, so they are loaded
/// before the object is first shown.
/// </summary>
public static class TexturesPreloader
{
    private static readonly HashSet<Texture> _preloaded = new HashSet<Texture>();

    public static void Preload(GameObject go)
    {
        int count = 0;
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            Texture texture = r.material.mainTexture;
            if (texture != null && _preloaded.Add(texture))
            {
                count++;
            }
        }
        Debug.Log("TexturesPreloader: " + count + " texture(s) preloaded for " + go.name);
    }
}
