// Stand-in for the Unity engine: the physics step, once a frame after Update. The Input System's
// actions report their events, the Animators move their placeholder clips, then contacts are found
// from the colliders' bounds (enabled colliders on active objects, not on one Rigidbody):
// - two that meet, one of them a trigger and one of them with a Rigidbody, get OnTriggerEnter,
//   OnTriggerStay while they meet and OnTriggerExit when they part;
// - two that meet, neither a trigger, one of them on a non-kinematic Rigidbody, get
//   OnCollisionEnter, OnCollisionStay and OnCollisionExit with a Collision that tells of the other.
// As in Unity, a collider disabled or deactivated inside a contact gets no exit.
// Then each non-kinematic Rigidbody moves by its velocity along its free axes while it touches no
// other collider; a contact stops it (no bounce, no slide). A collider that a body only touches on a side
// face (no depth along x or z) neither holds it nor stops its fall. One with useGravity is held only from beneath
// (by a collider whose top lies under its middle, not by one beside it) and falls: while no solid
// collider holds it, Physics.gravity adds to its velocity, and its move is swept in steps of 5 mm, so that it
// stops on the first solid (not trigger) collider of another body or of none that it meets and did not touch,
// resting against it (no bounce, friction or rolling). Those that hold it from beneath (their top under its
// middle) carry it: it goes along with the largest horizontal move (since the last step) of one of them that
// is of no body or of a kinematic body, less its own move (a body carried by the same parent is not carried
// twice), on its free axes.
// Moving colliders push: before the contacts, each solid collider not on a non-kinematic body that moved since
// the last step (animation, transform) pushes each non-kinematic body ahead of it. On each horizontal axis it moved
// along (a push up or down would drive the body into what it lies on: none), less the body's own move (a body carried by the same parent is not pushed), a body whose center lay ahead of
// the collider's and that it covers more than a sweep step deep on the two other axes (a body resting on it is
// not dragged: no friction) moves on that axis, unless frozen, until it just touches the collider; unless that
// move would take it into another solid collider: then it stays and the collider passes into it.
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
            var lBodies = Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic).ToArray();
            var lSolid = lColliders.Where(c => !c.isTrigger).ToArray();
            var lOwnMoves = lBodies.ToDictionary(r => r, r => sLastPositions.TryGetValue(r, out var lLast) ? Vector3.Scale(r.transform.position - lLast, new Vector3(1f, 0f, 1f)) : Vector3.zero);
            // The colliders that push or carry (of no body or of a kinematic one) do not move in this step: their box and horizontal move once.
            var lBounds = lSolid.ToDictionary(c => c, c => c.bounds);
            var lMoved = lSolid.ToDictionary(c => c, c => sLastBounds.TryGetValue(c, out var lWas) ? Vector3.Scale(lBounds[c].center - lWas.center, new Vector3(1f, 0f, 1f)) : Vector3.zero);
            Push(lSolid, lBodies, lOwnMoves, lBounds, lMoved);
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

            foreach (var lBody in lBodies)
            {
                var lFrozen = lBody.constraints;
                Vector3 lFree = new Vector3((lFrozen & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : 1f,
                    (lFrozen & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : 1f, (lFrozen & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : 1f);
                var lHolders = lCollisions.Values.SelectMany(p => new[] { p, new KeyValuePair<Collider, Collider>(p.Value, p.Key) })
                    .Where(p => p.Key.attachedRigidbody == lBody && Holds(p.Key.bounds, p.Value.bounds) && (!lBody.useGravity || p.Value.bounds.max.y < p.Key.bounds.center.y)).ToArray();
                Vector3 lCarry = Vector3.zero;
                foreach (var lHolder in lHolders.Where(p => lBody.useGravity && (p.Value.attachedRigidbody == null || p.Value.attachedRigidbody.isKinematic)).Select(p => p.Value))
                    if (lMoved[lHolder].sqrMagnitude > lCarry.sqrMagnitude) lCarry = lMoved[lHolder];
                if (lCarry != Vector3.zero) lBody.transform.position += Vector3.Scale(lCarry - lOwnMoves[lBody], lFree);
                if (lHolders.Length > 0) { lBody.velocity = Vector3.zero; continue; }
                if (lBody.useGravity) lBody.velocity += Vector3.Scale(Physics.gravity * Time.deltaTime, lFree);
                Vector3 lMove = Vector3.Scale(lBody.velocity * Time.deltaTime, lFree);
                if (lMove != Vector3.zero) lBody.transform.position += lBody.useGravity ? Sweep(lBody, lMove, lSolid) : lMove;
            }
            sLastBounds = lSolid.ToDictionary(c => c, c => c.bounds);
            sLastPositions = lBodies.ToDictionary(r => r, r => r.transform.position);
        }

        private static Dictionary<Collider, Bounds> sLastBounds = new Dictionary<Collider, Bounds>();
        private static Dictionary<Rigidbody, Vector3> sLastPositions = new Dictionary<Rigidbody, Vector3>();
        private const float C_TOUCH = 0.0001f;

        /// <summary>Moving colliders push the bodies ahead of them until they just touch (see the top of this file).</summary>
        private static void Push(Collider[] pSolid, Rigidbody[] pBodies, Dictionary<Rigidbody, Vector3> pOwnMoves, Dictionary<Collider, Bounds> pBounds, Dictionary<Collider, Vector3> pMoved)
        {
            foreach (var lBody in pBodies)
            {
                Collider[] lOwn = pSolid.Where(c => c.attachedRigidbody == lBody).ToArray();
                if (lOwn.Length == 0 || !sLastPositions.ContainsKey(lBody)) continue;
                Vector3 lBodyMove = pOwnMoves[lBody];
                Bounds lBox = lOwn[0].bounds;
                foreach (var lPart in lOwn) lBox.Encapsulate(lPart.bounds);
                foreach (var lCollider in pSolid)
                {
                    Bounds lWas;
                    Rigidbody lOther = lCollider.attachedRigidbody;
                    if (lOther != null && !lOther.isKinematic || !sLastBounds.TryGetValue(lCollider, out lWas)) continue;
                    Bounds lNow = pBounds[lCollider];
                    Vector3 lMoved = pMoved[lCollider], lMove = lMoved - lBodyMove;
                    for (int a = 0; a < 3; a += 2)
                    {
                        if (Mathf.Abs(lMoved[a]) < C_TOUCH || lMove[a] * lMoved[a] <= 0 || ((int)lBody.constraints & (int)RigidbodyConstraints.FreezePositionX << a) != 0) continue;
                        float lSide = Mathf.Sign(lMoved[a]);
                        if (lSide * (lBox.center[a] - lBodyMove[a] - lWas.center[a]) <= 0 || Depth(lBox, lNow, (a + 1) % 3) <= C_SWEEP_STEP
                            || Depth(lBox, lNow, (a + 2) % 3) <= C_SWEEP_STEP) continue;
                        float lPush = lSide > 0 ? lNow.max[a] - lBox.min[a] : lBox.max[a] - lNow.min[a];
                        Vector3 lOffset = Vector3.zero;
                        lOffset[a] = lSide * lPush;
                        Bounds lTo = new Bounds(lBox.center + lOffset, lBox.size);
                        if (lPush <= 0 || pSolid.Any(c => c != lCollider && c.attachedRigidbody != lBody && !Holds(lBox, c.bounds) && Holds(lTo, c.bounds))) continue;
                        lBody.transform.position += lOffset;
                        lBox = lTo;
                    }
                }
            }
        }

        /// <summary>How deep two bounds overlap along an axis (negative: apart).</summary>
        private static float Depth(Bounds a, Bounds b, int pAxis) { return Mathf.Min(a.max[pAxis], b.max[pAxis]) - Mathf.Max(a.min[pAxis], b.min[pAxis]); }

        /// <summary>Two bounds that meet with some depth along x and z: not a touch on a side face alone.</summary>
        private static bool Holds(Bounds a, Bounds b) { return a.Intersects(b) && Depth(a, b, 0) > C_TOUCH && Depth(a, b, 2) > C_TOUCH; }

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
                if (lOwn.Any(o => lOthers.Any(b => Holds(new Bounds(o.center + lStep, o.size), b)))) { pBody.velocity = Vector3.zero; return lStep; }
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
                if (pMessage.StartsWith("OnCollision")) lArgument = new Collision(lSide.Value);
                foreach (var lObject in lObjects)
                    foreach (var lBehaviour in lObject.GetComponents<MonoBehaviour>()) CallMethod(lBehaviour, pMessage, lArgument);
            }
        }
    }
}
