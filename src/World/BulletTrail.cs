using UnityEngine;

/// <summary>
/// A bullet trail drawn by a LineRenderer between StartPosition and EndPosition with Alpha. Blink
/// shows it between two points and the frame's Update moves it on; subclasses say how through
/// DoBlink and DoUpdate.
/// </summary>
public abstract class BulletTrail : MonoBehaviour
{
    public float m_trailTime = 0.1f;

    protected LineRenderer _lineRenderer;
    protected float _trailTimeLeft;

    public Vector3 StartPosition { get; private set; }
    public Vector3 EndPosition { get; private set; }
    public float Alpha { get; private set; }

    private void Awake()
    {
        _lineRenderer = GetComponent<LineRenderer>();
        if (_lineRenderer == null)
        {
            _lineRenderer = gameObject.AddComponent<LineRenderer>();
        }
    }

    private void Update()
    {
        DoUpdate();
    }

    public void Blink(Vector3 first, Vector3 last)
    {
        DoBlink(first, last);
    }

    public abstract void DoUpdate();

    protected abstract void DoBlink(Vector3 first, Vector3 last);

    public void SetPos(Vector3 start, Vector3 end)
    {
        StartPosition = start;
        EndPosition = end;
    }

    public void SetAlpha(float alpha)
    {
        Alpha = alpha;
    }
}
