// Stand-in for the Unity engine: the physics step, once a frame after Update. The Input System's
// actions report their events, the Animators move their placeholder clips, then contacts are found
// from the colliders' bounds (enabled colliders on active objects, not on one Rigidbody):
// - two that meet, one of them a trigger and one of them with a Rigidbody, get OnTriggerEnter,
//   OnTriggerStay while they meet and OnTriggerExit when they part;
// - two that meet, neither a trigger, one of them on a non-kinematic Rigidbody, get
//   OnCollisionEnter, OnCollisionStay and OnCollisionExit with a Collision that tells of the other.
// As in Unity, a collider disabled or deactivated inside a contact gets no exit.
// Then each non-kinematic Rigidbody moves by its velocity along its free axes while it touches no
// other collider; a contact stops it (no bounce, no slide). One with useGravity falls: while no contact
// holds it from beneath (a solid collider whose top is under its middle), Physics.gravity adds to its
// velocity, and its move is swept in steps of 5 mm, so that it stops on the first solid (not trigger)
// collider of another body or of none that it meets and did not touch, resting against it (no bounce,
// friction or rolling). The colliders that hold it carry it: it goes along with the largest horizontal
// move (since the last frame) of one of them that is of no body or of a kinematic body, on its free axes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        private static Dictionary<long, KeyValuePair<Collider, Collider>> sTouching = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        private static Dictionary<long, KeyValuePair<Collider, Collider>> sColliding = new Dictionary<long, KeyValuePair<Collider, Collider>>();
        private static Dictionary<Collider, Vector3> sCentres = new Dictionary<Collider, Vector3>();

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

            var lSolid = lColliders.Where(c => !c.isTrigger).ToArray();
            var lMoved = lSolid.ToDictionary(c => c, c => sCentres.TryGetValue(c, out var lWas) ? Vector3.Scale(c.bounds.center - lWas, new Vector3(1f, 0f, 1f)) : Vector3.zero);
            sCentres = lSolid.ToDictionary(c => c, c => c.bounds.center);
            foreach (var lBody in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                var lFrozen = lBody.constraints;
                Vector3 lFree = new Vector3((lFrozen & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : 1f,
                    (lFrozen & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : 1f, (lFrozen & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : 1f);
                var lHolders = lCollisions.Values.SelectMany(p => new[] { p, new KeyValuePair<Collider, Collider>(p.Value, p.Key) })
                    .Where(p => p.Key.attachedRigidbody == lBody && (!lBody.useGravity || p.Value.bounds.max.y < p.Key.bounds.center.y)).Select(p => p.Value).ToArray();
                Vector3 lCarry = Vector3.zero;
                foreach (var lHolder in lHolders.Where(c => lBody.useGravity && (c.attachedRigidbody == null || c.attachedRigidbody.isKinematic)))
                    if (lMoved[lHolder].sqrMagnitude > lCarry.sqrMagnitude) lCarry = lMoved[lHolder];
                lBody.transform.position += Vector3.Scale(lCarry, lFree);
                if (lHolders.Length > 0) { lBody.velocity = Vector3.zero; continue; }
                if (lBody.useGravity) lBody.velocity += Vector3.Scale(Physics.gravity * Time.deltaTime, lFree);
                Vector3 lMove = Vector3.Scale(lBody.velocity * Time.deltaTime, lFree);
                if (lMove != Vector3.zero) lBody.transform.position += lBody.useGravity ? Sweep(lBody, lMove, lSolid) : lMove;
            }
        }

        private const float C_SWEEP_STEP = 0.005f;

        /// <summary>
        /// The part of a falling body's move made before its colliders meet a solid collider of another body or of none that they
        /// do not touch yet: the move
        /// in steps of C_SWEEP_STEP up to the first step where they meet (the body stops there, its velocity zeroed), else the whole move.
        /// </summary>
        private static Vector3 Sweep(Rigidbody pBody, Vector3 pMove, Collider[] pSolid)
        {
            Bounds[] lOwn = pSolid.Where(c => c.attachedRigidbody == pBody).Select(c => c.bounds).ToArray();
            Bounds[] lOthers = pSolid.Where(c => c.attachedRigidbody != pBody).Select(c => c.bounds).Where(b => !lOwn.Any(o => o.Intersects(b)))
                .Where(b => lOwn.Any(o => { var lSwept = o; lSwept.Encapsulate(new Bounds(o.center + pMove, o.size)); return lSwept.Intersects(b); })).ToArray();
            int lSteps = lOthers.Length == 0 ? 1 : Mathf.CeilToInt(pMove.magnitude / C_SWEEP_STEP);
            for (int i = 1; i <= lSteps; i++)
            {
                Vector3 lStep = pMove * i / lSteps;
                if (lOwn.Any(o => lOthers.Any(b => new Bounds(o.center + lStep, o.size).Intersects(b)))) { pBody.velocity = Vector3.zero; return lStep; }
            }
            return pMove;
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
