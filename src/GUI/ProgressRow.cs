/*
 * Shows a 1-based page count on the object's SpriteText and rewrites it whenever either value is
 * set, in any order; without a SpriteText nothing is shown.
 */
using UnityEngine;

/// <summary>Page indicator: a SpriteText on its object shows "page/pages".</summary>
public class ProgressRow : MonoBehaviour
{
    private int _maxValue;
    private int _currentValue;

    public int MaxValue
    {
        get { return _maxValue; }
        set
        {
            _maxValue = value;
            Refresh();
        }
    }

    /// <summary>0-based page index.</summary>
    public int CurrentValue
    {
        set
        {
            _currentValue = value;
            Refresh();
        }
    }

    private void Refresh()
    {
        SpriteText text = GetComponent<SpriteText>();
        if (text != null)
        {
            // The 0-based index 0 with MaxValue 3 reads "1/3".
            text.Text = (_currentValue + 1) + "/" + _maxValue;
        }
    }
}
