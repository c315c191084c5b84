// Stand-in for the in-engine GUI toolkit's sprites and text: PackedSprite holds its width,
// SpriteText holds its text and estimates its width from the text's length.
using UnityEngine;

public class PackedSprite : Component
{
    public float width;
}

public class SpriteText : Component
{
    private string _text = string.Empty;

    /// <summary>Stand-in only: the width of one character, for the TotalWidth estimate.</summary>
    public float characterWidth = 1f;

    public string Text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    public float TotalWidth
    {
        get { return _text.Length * characterWidth; }
    }
}
