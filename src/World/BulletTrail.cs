using UnityEngine;

/// <summary>
/// A bullet trail drawn by a LineRenderer. Blink shows it between two points; by default it stays
/// in place and fades out over m_trailTime. Subclasses change that through DoUpdate and DoBlink.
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

    public virtual void DoUpdate()
    {
        _trailTimeLeft -= Time.deltaTime;
        if (_trailTimeLeft <= 0)
        {
            gameObject.active = false;
            return;
        }
        SetAlpha(_trailTimeLeft / m_trailTime);
    }

    protected virtual void DoBlink(Vector3 first, Vector3 last)
    {
        SetPos(first, last);
        SetAlpha(1f);
        _trailTimeLeft = m_trailTime;
        gameObject.active = true;
    }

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
