// Stand-in for the Unity engine: the physics step, once a frame after Update. The Input System's
// actions report their events, the Animators move their placeholder clips, then contacts are found
// from the colliders' bounds (enabled colliders on active objects, not on one Rigidbody):
// - two that meet, one of them a trigger and one of them with a Rigidbody, get OnTriggerEnter,
//   OnTriggerStay while they meet and OnTriggerExit when they part;
// - two that meet, neither a trigger, one of them on a non-kinematic Rigidbody, get
//   OnCollisionEnter, OnCollisionStay and OnCollisionExit with a Collision that tells of the other.
// As in Unity, a collider disabled or deactivated inside a contact gets no exit.
// Then each non-kinematic Rigidbody moves by its velocity along its free axes while it touches no
// other collider; a contact stops it (no bounce, no slide). Bodies do not fall: no gravity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        private static Dictionary<long, KeyValuePair<Collider, Collider>> sTouching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        private static Dictionary<long, KeyValuePair<Collider, Collider>> sColliding = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        static partial void RunPhysics()
        {
            InputSystem.InputSystem.Update();
            foreach (var lAnimator in Object.FindObjectsOfType<Animator>()) lAnimator.Animate(Time.deltaTime);

            var lColliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var lTriggers = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            var lCollisions = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < lColliders.Length; i++)
                for (int j = i + 1; j < lColliders.Length; j++)
                {
                    Collider a = lColliders[i], b = lColliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    if (a.isTrigger || b.isTrigger) lTriggers[PairKey(a, b)] = new KeyValuePair<Collider, Collider>(a, b);
                    else if (ra != null && !ra.isKinematic || rb != null && !rb.isKinematic) lCollisions[PairKey(a, b)] = new KeyValuePair<Collider, Collider>(a, b);
                }
            Report(ref sTouching, lTriggers, "OnTrigger");
            Report(ref sColliding, lCollisions, "OnCollision");

            var lStopped = new HashSet<Rigidbody>(lCollisions.Values.SelectMany(p => new[] { p.Key.attachedRigidbody, p.Value.attachedRigidbody }).Where(r => r != null));
            foreach (var lBody in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (lStopped.Contains(lBody)) { lBody.velocity = Vector3.zero; continue; }
                Vector3 lMove = lBody.velocity * Time.deltaTime;
                var lFrozen = lBody.constraints;
                if ((lFrozen & RigidbodyConstraints.FreezePositionX) != 0) lMove.x = 0f;
                if ((lFrozen & RigidbodyConstraints.FreezePositionY) != 0) lMove.y = 0f;
                if ((lFrozen & RigidbodyConstraints.FreezePositionZ) != 0) lMove.z = 0f;
                if (lMove != Vector3.zero) lBody.transform.position += lMove;
            }
        }

        /// <summary>Enter for the pairs that meet now and did not, Stay for those that still meet, Exit for those that parted.</summary>
        private static void Report(ref Dictionary<long, KeyValuePair<Collider, Collider>> pBefore, Dictionary<long, KeyValuePair<Collider, Collider>> pNow, string pMessage)
        {
            var lBefore = pBefore;
            pBefore = pNow;
            foreach (var lPair in pNow) SendContact(lPair.Value, pMessage + (lBefore.ContainsKey(lPair.Key) ? "Stay" : "Enter"));
            foreach (var lPair in lBefore.Where(p => !pNow.ContainsKey(p.Key)))
                if (Touchable(lPair.Value.Key) && Touchable(lPair.Value.Value)) SendContact(lPair.Value, pMessage + "Exit");
        }

        private static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (long)x << 32 | (uint)y : (long)y << 32 | (uint)x;
        }

        private static bool Touchable(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>
        /// The message goes to the behaviours of each collider's object and of its Rigidbody's object, disabled ones too:
        /// a trigger message with the other collider, a collision message with a Collision telling of the other.
        /// </summary>
        private static void SendContact(KeyValuePair<Collider, Collider> pPair, string pMessage)
        {
            foreach (var lSide in new[] { pPair, new KeyValuePair<Collider, Collider>(pPair.Value, pPair.Key) })
            {
                var lSelf = lSide.Key;
                if (!lSelf || !lSide.Value) continue;
                var lObjects = new List<GameObject> { lSelf.gameObject };
                var lBody = lSelf.attachedRigidbody;
                if (lBody != null && lBody.gameObject != lSelf.gameObject) lObjects.Add(lBody.gameObject);
                object lArgument = lSide.Value;
                if (pMessage.StartsWith("OnCollision")) lArgument = new Collision(lSelf, lSide.Value);
                foreach (var lObject in lObjects)
                    foreach (var lBehaviour in lObject.GetComponents<MonoBehaviour>()) CallMethod(lBehaviour, pMessage, lArgument);
            }
        }
    }
}
