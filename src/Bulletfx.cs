/*
 * Scrolls the main texture of this renderer's material each frame. Dividing by the time scale
 * keeps the scroll at real-time pace, and the scroll stops while time is paused.
 */
using UnityEngine;

public class Bulletfx : MonoBehaviour {
    private float mOffset;
    private float scrollSpeed = 1.5f;

    private void Update() {
        if (0 < Time.timeScale) {
            mOffset += Time.deltaTime * scrollSpeed / Time.timeScale;
        }

        if (mOffset > 2.0f) {
            mOffset -= 2.0f;
        }

        var mt = renderer.material;
        mt.SetTextureOffset("_MainTex", new Vector2((mOffset) * 0.5f, mOffset));
    }
}
