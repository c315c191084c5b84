/*
 * Keeps a shadow parented to a source transform and holds it just above the source's position with
 * a fixed rotation, so it ignores the source's own turning. Update does nothing until
 * SetShadowSource has been called.
 */
using UnityEngine;

public class EnemyShadow : MonoBehaviour {
    private const float SHADOW_GAP = 0.01f;
    private Transform _transform;
    private Transform _shadowSourceTransform;
    private static readonly Quaternion _fixedRotation = Quaternion.Euler(-90f, 0f, 0f);
    private static readonly Vector3 _shadowGap = SHADOW_GAP*Vector3.up;

    public void SetShadowSource(Transform t) {
        transform.parent = t;
        _shadowSourceTransform = t;
    }

    private void Start() {
        _transform = transform;
    }

    private void Update() {
        if (_shadowSourceTransform == null) {
            return;
        }
        _transform.rotation = _fixedRotation;
        _transform.position = _shadowSourceTransform.position + _shadowGap;
    }
}
