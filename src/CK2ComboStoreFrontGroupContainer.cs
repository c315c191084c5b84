/*
 * Folds and unfolds the store-front group buttons with staggered start delays that take account of
 * buttons already moving. Each call first sets every button's target, then sums their movement
 * states, then starts each button with a delay normalized by the button count. Unfolding staggers
 * in list order and folding in reverse order. Every entry in groupButtons must be a
 * CK2StoreFrontGroupButton.
 */
using UnityEngine;

public class CK2ComboStoreFrontGroupContainer : ComboStoreFrontGroupContainer
{
    public override void FoldButtons()
    {
        AnimateButtons(false);
    }

    public override void UnfoldButtons()
    {
        AnimateButtons(true);
    }

    private void AnimateButtons(bool bringIn)
    {
        SetButtonsTarget(bringIn);
        // Read after the targets are set, and subtracted from button positions below, so buttons
        // that are partly done get shorter delays.
        float state = GetButtonsMovementState();

        int i = 0;
        foreach (var button in groupButtons)
        {
            var target = button as CK2StoreFrontGroupButton;
            if (bringIn)
            {            
                // Delay is max(i - state, 0) / count. With 4 buttons and state 0 this gives 0,
                // 0.25, 0.5, 0.75. With state 1.5 it gives 0, 0, 0.125, 0.375.
                target.DelayNormalized = Mathf.Max((float)i - state, 0.0f) / (float)groupButtons.Count;
                target.BringIn();
            }
            else
            {
                // Mirrors the bring-in formula so the last button leaves first. With 4 buttons and
                // state 0, index 3 gets 0 and index 0 gets 0.75.
                target.DelayNormalized = Mathf.Max(groupButtons.Count - i - 1.0f - state, 0.0f) / (float)groupButtons.Count;
                target.FadeOut();
            }
            ++i;
        }
    }

    private void SetButtonsTarget(bool bringIn)
    {
        foreach (var button in groupButtons)
        {
            var target = button as CK2StoreFrontGroupButton;
            target.SetTarget(bringIn);
        }
    }

    private float GetButtonsMovementState()
    {
        float state = 0.0f;
        foreach (var button in groupButtons)
        {
            var target = button as CK2StoreFrontGroupButton;
            state += target.GetMovementState();
        }

        return state;
    }
}
