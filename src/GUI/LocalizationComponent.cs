using UnityEngine;
using Zenmetor.Localization;

/// <summary>Puts the translation of Id (formatted when asked) on the SpriteText of its object.</summary>
public class LocalizationComponent : MonoBehaviour
{
    public string Id { get; set; }

    private void Awake()
    {
        if (!string.IsNullOrEmpty(Id))
        {
            SetText(Strings.GetString(Id));
        }
    }

    public void SetStringFormat(string id, params object[] args)
    {
        Id = id;
        SetText(Strings.GetStringFormat(id, args));
    }

    private void SetText(string text)
    {
        SpriteText spriteText = GetComponent<SpriteText>();
        if (spriteText != null)
        {
            spriteText.Text = text;
        }
    }
}
