/*
 * Animates a fixed-length streak that travels from a shot's first point toward its last at
 * constant speed. DoBlink, reached through the base Blink, sets the path, the duration and the
 * line renderer. Each DoUpdate call then moves the streak one frame further, and once the elapsed
 * time reaches the full time it deactivates the object.
 */
using UnityEngine;

public class BulletFlyingTrail : BulletTrail {
    private Vector3 m_startPos;
    private Vector3 m_endPos;
    private Vector3 m_curPos;
    private Vector3 m_deltaPos;
    private Vector3 m_lengthVector;

    public bool m_reverse;
    public float m_speed = 60.0f;
    public float m_length = 1.4f;
    public float m_width = 0.1f;

    private float m_time;
    private float m_fullTime;

    public override void DoUpdate() {
        if (m_time >= m_fullTime) {
            gameObject.active = false;
            return;
        }

        var factor = m_time / m_fullTime;
        m_curPos.x = m_startPos.x + (m_endPos.x - m_startPos.x) * factor;
        m_curPos.y = m_startPos.y + (m_endPos.y - m_startPos.y) * factor;
        m_curPos.z = m_startPos.z + (m_endPos.z - m_startPos.z) * factor;
        SetPos(m_curPos, m_curPos + m_deltaPos);
        m_time += Time.deltaTime;
    }

    [ContextMenu("test()")]
    private void test() {
        Blink(new Vector3(0, 0, 0), new Vector3(4, 0, 0));
    }

    protected override void DoBlink(Vector3 firstPoint, Vector3 lastPoint) {
        m_lengthVector = (lastPoint - firstPoint).normalized * m_length;
        m_startPos = firstPoint;
        // The path stops one streak length short of lastPoint. The head is drawn m_length ahead of
        // the tail, so at the end of the flight the head lands exactly on lastPoint.
        m_endPos = lastPoint - m_lengthVector;
        // Example: points 4 units apart at the default speed of 60 give a flight time of about
        // 0.067 seconds.
        m_fullTime = (lastPoint - firstPoint).magnitude / m_speed;
        m_time = 0.0f;
        m_deltaPos = (lastPoint - firstPoint).normalized * m_length;
        SetPos(firstPoint, firstPoint);
        SetAlpha(1f);
        _lineRenderer.SetWidth(m_width, m_width);
        _trailTimeLeft = m_trailTime;
        gameObject.active = true;
    }
}
