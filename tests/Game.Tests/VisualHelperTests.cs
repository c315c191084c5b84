/*
 * Checks small visual components frame by frame: the bullet trail's moving segment, the bullet
 * texture scroll, the enemy shadow's placement, the frame rate setting and the bounds of position
 * and rotation noise.
 */
using UnityEngine;
using Xunit;

/// <summary>Bullet trail, scrolling bullet texture, enemy shadow, noise and frame rate.</summary>
public class VisualHelperTests : GameTest
{
    [Fact]
    public void ABlinkedTrailSlidesItsSegmentToTheEndPointAndHidesWhenTheFlightEnds()
    {
        BulletFlyingTrail trail = new GameObject("Trail").AddComponent<BulletFlyingTrail>();
        // Blinked from 0 to 4 on x, the segment is 1.4 long and both ends move 1.3 per frame (0 to
        // 1.4, then 1.3 to 2.7). After the third frame the trail is off.
        trail.Blink(Vector3.zero, new Vector3(4f, 0f, 0f));
        Assert.True(trail.gameObject.active);
        Assert.Equal(0.1f, trail.GetComponent<LineRenderer>().startWidth);

        Run(1);
        Assert.Equal(0f, trail.StartPosition.x, 4);
        Assert.Equal(1.4f, trail.EndPosition.x, 4);
        Run(1);
        Assert.Equal(1.3f, trail.StartPosition.x, 4);
        Assert.Equal(2.7f, trail.EndPosition.x, 4);
        Assert.True(trail.gameObject.active);
        Run(1);
        Assert.False(trail.gameObject.active);
    }

    [Fact]
    public void TheBulletTextureScrollsInRealTimeAndTheShadowSitsJustAboveItsSourceAndFrameRateIsSet()
    {
        GameObject bullet = new GameObject("Bullet");
        Material material = bullet.AddComponent<MeshRenderer>().material;
        bullet.AddComponent<Bulletfx>();
        // Three frames at half time scale must leave the y offset at 0.15 and x at half that. The
        // scale is put back before the asserts so the rest of the test runs at normal speed.
        Time.timeScale = 0.5f;
        Run(3);
        Time.timeScale = 1f;
        Assert.Equal(0.15f, material.GetTextureOffset("_MainTex").y, 4);
        Assert.Equal(0.075f, material.GetTextureOffset("_MainTex").x, 4);

        Transform source = new GameObject("Source").transform;
        source.position = new Vector3(1f, 2f, 3f);
        source.rotation = Quaternion.Euler(0f, 45f, 0f);
        EnemyShadow shadow = new GameObject("Shadow").AddComponent<EnemyShadow>();
        shadow.SetShadowSource(source);
        // The source moves after SetShadowSource. A frame later the shadow must be its child at x
        // 5 and 0.01 up, with its forward pointing straight up despite the source's 45 degree yaw.
        source.position = new Vector3(5f, 0f, 0f);
        Run(1);
        Assert.Same(source, shadow.transform.parent);
        Assert.Equal(0.01f, shadow.transform.position.y, 4);
        Assert.Equal(5f, shadow.transform.position.x, 4);
        Assert.Equal(0f, Vector3.Angle(Vector3.up, shadow.transform.rotation * Vector3.forward), 2);

        new GameObject("FrameRate").AddComponent<FrameRate>();
        Assert.Equal(300, Application.targetFrameRate);
    }

    [Fact]
    public void NoiseStaysWithinItsLimitsAndRotationNoiseReachesItsDegreeLimits()
    {
        // Each leg updates once by 1 and once by 0.999. Rotation must stay within 17.4 degrees and
        // position within 0.5, and a largest angle over 5 shows the rotation really moves.
        NoisePosition position = new NoisePosition(0.5f, 1f);
        NoiseRotation rotation = new NoiseRotation(10f, 10f, 10f, 1f);
        float largest = 0f;
        for (int leg = 0; leg < 20; leg++)
        {
            position.Update(1f);
            rotation.Update(1f);
            position.Update(0.999f);
            rotation.Update(0.999f);
            float angle = Vector3.Angle(Vector3.forward, rotation.Value * Vector3.forward);
            largest = Mathf.Max(largest, angle);
            Assert.True(angle <= 17.4f);
            Assert.True(position.Value.magnitude <= 0.5f);
        }
        Assert.True(largest > 5f);
    }
}
