// Stand-in for the in-engine GUI toolkit's sprites and text: PackedSprite holds its width,
// SpriteText holds its text and estimates its width as one unit a character.
using UnityEngine;

public class PackedSprite : Component
{
    public float width;
}

public class SpriteText : Component
{
    private string _text = string.Empty;

    public string Text
    {
        get { return _text; }
        set { _text = value ?? string.Empty; }
    }

    public float TotalWidth
    {
        get { return _text.Length; }
    }
}
