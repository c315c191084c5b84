public static class AngleController
{
    /// <summary>
    /// The same angle in degrees, within (-180, 180].
    /// </summary>
    public static float CorrectAngle(float angle)
    {
        angle %= 360f;
        if (angle > 180f)
        {
            angle -= 360f;
        }
        else if (angle <= -180f)
        {
            angle += 360f;
        }
        return angle;
    }
}
