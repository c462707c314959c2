// Stand-in for the Unity engine: rigidbodies hold their state (the physics step, Triggers.cs, moves them by their
// velocity, lets those with useGravity fall by Physics.gravity and reports contacts as Collision); Physics.Raycast
// tests the colliders' bounds.
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
    }

    public partial struct RaycastHit
    {
        /// <summary>
        /// Nothing in this stub sets it, so it stays zero, whereas Unity gives the texture
        /// coordinate where a ray hits a MeshCollider.
        /// </summary>
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider?.transform; } }
    }

    /// <summary>A contact as the physics step reports it to one side: the other collider, and its Rigidbody's object when it has one.</summary>
    public partial class Collision
    {
        internal Collision(Collider pOther) { collider = pOther; }
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider?.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider?.gameObject; } }
    }

    public static partial class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public const int DefaultRaycastLayers = -5;
        public static bool Raycast(Ray pRay, out RaycastHit pHit, float pMaxDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers)
        {
            pHit = default(RaycastHit);
            float lBest = pMaxDistance;
            bool lFound = false;
            foreach (var lCollider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (pLayerMask & (1 << c.gameObject.layer)) != 0))
            {
                if (lCollider.bounds.IntersectRay(pRay, out float lDistance) && lDistance <= lBest)
                {
                    lBest = lDistance; lFound = true;
                    // The hit gets only its collider: its point, normal and distance are not set
                    // here, unlike Unity, which fills them in from the shape that was hit.
                    pHit = new RaycastHit { collider = lCollider };
                }
            }
            return lFound;
        }
    }
}

namespace UnityEngine
{
    public enum ConfigurableJointMotion { Locked, Limited, Free }
    /// <summary>Joints hold their settings: nothing is simulated.</summary>
    public partial class Joint : Component
    {
        public Vector3 anchor { get; set; }
        public bool configuredInWorldSpace { get; set; }
    }
    public partial class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
    }
}
