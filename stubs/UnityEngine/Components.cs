// Stand-in for the Unity engine's built-in components. Rendering and physics are not simulated:
// renderers, cameras, particle systems and bodies hold what is set, and Physics.OverlapSphere
// returns the colliders whose object lies within the radius.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material _material;

        public bool useLightProbes { get; set; }

        /// <summary>This renderer's own material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    // Unity clones the shared material here. This one starts blank, so no texture
                    // or offset carries over.
                    _material = new Material();
                    _material.name = name + " (Instance)";
                }
                return _material;
            }
        }
    }

    /// <summary>The project's layer names; a name not seen before gets the next user layer.</summary>
    public static class LayerMask
    {
        private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "" };

        public static int NameToLayer(string layerName)
        {
            // An unknown name is added and gets a new index here, where Unity returns -1.
            if (!_names.Contains(layerName))
            {
                _names.Add(layerName);
            }
            return _names.IndexOf(layerName);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        public float startWidth { get; private set; }

        public float endWidth { get; private set; }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on a live object.</summary>
        public static Camera main
        {
            get
            {
                // The MainCamera tag is not checked here, unlike in Unity, so any enabled camera
                // can come first.
                foreach (Object o in Engine.FindObjects(typeof(Camera), false))
                {
                    Camera camera = (Camera)o;
                    if (camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
    }

    public class SphereCollider : Collider
    {
    }

    public enum CollisionDetectionMode
    {
        Discrete,
        Continuous,
        ContinuousDynamic
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool detectCollisions { get; set; } = true;
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float angularDrag { get; set; } = 0.05f;
    }

    public class Collision
    {
    }

    public class ParticleSystem : Component
    {
        public float duration { get; set; } = 5f;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            List<Collider> found = new List<Collider>();
            foreach (Object o in Engine.FindObjects(typeof(Collider), false))
            {
                Collider collider = (Collider)o;
                // Collider size and center are ignored here. Unity tests each collider's volume
                // against the sphere.
                if (Vector3.Distance(collider.transform.position, position) <= radius)
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }
    }
}
