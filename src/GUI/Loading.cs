using UnityEngine;

/// <summary>The loading screen: it lives while a level loads and goes once the level is there.</summary>
public class Loading : MonoBehaviour
{
    public static void Load(string sceneName)
    {
        GameObject go = new GameObject("Loading");
        DontDestroyOnLoad(go);
        go.AddComponent<Loading>();
        Application.LoadLevel(sceneName);
    }

    private void OnLevelWasLoaded(int level)
    {
        Destroy(gameObject);
    }
}
