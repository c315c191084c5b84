using UnityEngine;

/// <summary>The Facebook button of the hub.</summary>
public class FacebookLoginButton : MonoBehaviour
{
    /// <summary>Opens the game's Facebook chat page.</summary>
    public void ShowChat()
    {
        Application.OpenURL(DynamicConfig.FacebookChatLink);
    }
}
