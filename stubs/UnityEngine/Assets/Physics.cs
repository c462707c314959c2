// Stand-in for the Unity engine: rigidbodies hold their state (the physics step, Triggers.cs, moves them by their
// velocity, lets those with useGravity fall by Physics.gravity and reports contacts as Collision); Physics.Raycast
// tests the colliders' bounds.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public partial class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 pPosition) { transform.position = pPosition; }
        public void MoveRotation(Quaternion pRotation) { transform.rotation = pRotation; }
        public void AddForce(Vector3 pForce, ForceMode pMode = ForceMode.Force) { velocity += pMode == ForceMode.VelocityChange || pMode == ForceMode.Impulse ? pForce / (pMode == ForceMode.Impulse ? mass : 1f) : pForce * Time.deltaTime / mass; }
        public void AddTorque(Vector3 pTorque, ForceMode pMode = ForceMode.Force) { }
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public partial struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector2 textureCoord { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider?.transform; } }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
    }

    /// <summary>A contact as the physics step reports it to one side: the other collider, and its Rigidbody's object when it has one.</summary>
    public partial class Collision
    {
        public Collision() { }
        internal Collision(Collider pSelf, Collider pOther)
        {
            collider = pOther;
            Rigidbody lSelf = pSelf.attachedRigidbody, lOther = pOther.attachedRigidbody;
            relativeVelocity = (lSelf != null ? lSelf.velocity : Vector3.zero) - (lOther != null ? lOther.velocity : Vector3.zero);
            Bounds lMine = pSelf.bounds, lTheirs = pOther.bounds;
            Vector3 lPoint = lTheirs.ClosestPoint(lMine.center);
            contacts = new[] { new ContactPoint { point = lPoint, normal = (lMine.center - lPoint).normalized, thisCollider = pSelf, otherCollider = pOther } };
        }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get { return collider?.attachedRigidbody; } }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider?.gameObject; } }
        public Transform transform { get { return gameObject?.transform; } }
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get { return Vector3.zero; } }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
        public int contactCount { get { return contacts.Length; } }
        public ContactPoint GetContact(int pIndex) { return contacts[pIndex]; }
    }

    public partial struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
        public float separation { get; internal set; }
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
                    pHit = new RaycastHit { collider = lCollider, distance = lDistance, point = pRay.GetPoint(lDistance), normal = -pRay.direction };
                }
            }
            return lFound;
        }
        public static bool Raycast(Ray pRay, float pMaxDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers) { return Raycast(pRay, out _, pMaxDistance, pLayerMask); }
        public static bool Raycast(Vector3 pOrigin, Vector3 pDirection, out RaycastHit pHit, float pMaxDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers) { return Raycast(new Ray(pOrigin, pDirection), out pHit, pMaxDistance, pLayerMask); }
        public static bool Raycast(Vector3 pOrigin, Vector3 pDirection, float pMaxDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers) { return Raycast(new Ray(pOrigin, pDirection), out _, pMaxDistance, pLayerMask); }
        public static RaycastHit[] RaycastAll(Ray pRay, float pMaxDistance = Mathf.Infinity, int pLayerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (pLayerMask & (1 << c.gameObject.layer)) != 0)
                .Select(c => c.bounds.IntersectRay(pRay, out float d) && d <= pMaxDistance ? new RaycastHit { collider = c, distance = d, point = pRay.GetPoint(d) } : default(RaycastHit))
                .Where(h => h.collider != null).ToArray();
        }
        public static Collider[] OverlapSphere(Vector3 pPosition, float pRadius) { return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (c.bounds.ClosestPoint(pPosition) - pPosition).sqrMagnitude <= pRadius * pRadius).ToArray(); }
        public static void IgnoreCollision(Collider a, Collider b, bool pIgnore = true) { }
    }
}

namespace UnityEngine
{
    public enum ConfigurableJointMotion { Locked, Limited, Free }
    /// <summary>Joints hold their settings: nothing is simulated.</summary>
    public partial class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
        public Vector3 anchor { get; set; }
        public Vector3 connectedAnchor { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
        public bool autoConfigureConnectedAnchor { get; set; } = true;
        public bool configuredInWorldSpace { get; set; }
        public float breakForce { get; set; } = Mathf.Infinity;
    }
    public partial class ConfigurableJoint : Joint
    {
        public ConfigurableJointMotion xMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion yMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion zMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularXMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularYMotion { get; set; } = ConfigurableJointMotion.Free;
        public ConfigurableJointMotion angularZMotion { get; set; } = ConfigurableJointMotion.Free;
        public Vector3 secondaryAxis { get; set; } = Vector3.up;
    }
}
