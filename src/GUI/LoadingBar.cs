using UnityEngine;

/// <summary>The boot's progress bar: a SpriteText on its object shows the percentage, a child "Bar" is scaled.</summary>
public class LoadingBar : MonoBehaviour
{
    private float _progress;

    public void SetProgress(float progress)
    {
        _progress = Mathf.Clamp01(progress);
        SpriteText text = GetComponent<SpriteText>();
        if (text != null)
        {
            text.Text = Mathf.RoundToInt(_progress * 100f) + "%";
        }
        Transform bar = transform.FindChild("Bar");
        if (bar != null)
        {
            bar.localScale = new Vector3(_progress, 1f, 1f);
        }
    }
}
