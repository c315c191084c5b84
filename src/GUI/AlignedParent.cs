/*
 * Centres the active children on a row in two passes: the first sums their widths and counts them,
 * and the second places each child's centre, with a fixed gap between neighbours. A child's width
 * comes from its SpriteText, or else its PackedSprite, or else is zero.
 */
using UnityEngine;

/// <summary>Lines its active children up side by side, centred on its origin.</summary>
public class AlignedParent : MonoBehaviour
{
    private const float Spacing = 2f;

    public void UpdateChildren()
    {
        float total = 0f;
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.active)
            {
                total += Width(child);
                count++;
            }
        }
        // x is the row's left edge. For example, widths 4 and 6 give 10 plus one gap of 2, so x is
        // -6 and the centres fall at -4 and 3.
        float x = -(total + Spacing * Mathf.Max(count - 1, 0)) / 2f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.active)
            {
                float width = Width(child);
                Vector3 position = child.localPosition;
                position.x = x + width / 2f;
                child.localPosition = position;
                x += width + Spacing;
            }
        }
    }

    private static float Width(Transform t)
    {
        SpriteText text = t.GetComponent<SpriteText>();
        if (text != null)
        {
            return text.TotalWidth;
        }
        PackedSprite sprite = t.GetComponent<PackedSprite>();
        return sprite != null ? sprite.width : 0f;
    }
}
