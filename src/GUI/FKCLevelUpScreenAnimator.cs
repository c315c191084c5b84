using UnityEngine;

/// <summary>Grows the club level-up popup (or its own object until it is given one) in when it opens.</summary>
public class FKCLevelUpScreenAnimator : MonoBehaviour
{
    private const float APPEAR_TIME = 0.3f;

    private float _time;

    public PopupWindow ParentPopUpWindow { get; set; }

    private void Update()
    {
        if (_time >= APPEAR_TIME)
        {
            return;
        }
        _time += Time.deltaTime;
        float scale = Mathf.Clamp01(_time / APPEAR_TIME);
        Transform target = ParentPopUpWindow != null ? ParentPopUpWindow.transform : transform;
        target.localScale = new Vector3(scale, scale, scale);
    }
}
