// Stand-in for the Unity engine: the physics step, once a frame after Update. The Input System's
// actions report their events, the Animators move their placeholder clips, then every two enabled
// colliders on active objects, one of them a trigger and one of them with a Rigidbody (not the
// same one), whose bounds meet get OnTriggerEnter, OnTriggerStay while they meet and OnTriggerExit
// when they part; as in Unity, a collider disabled or deactivated inside a trigger gets no exit.
// Bodies neither fall nor collide: the code needs no more.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Engine
    {
        private static Dictionary<long, KeyValuePair<Collider, Collider>> sTouching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

        static partial void RunPhysics()
        {
            InputSystem.InputSystem.Update();
            foreach (var lAnimator in Object.FindObjectsOfType<Animator>()) lAnimator.Animate(Time.deltaTime);

            var lColliders = Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();
            var lNow = new Dictionary<long, KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < lColliders.Length; i++)
                for (int j = i + 1; j < lColliders.Length; j++)
                {
                    Collider a = lColliders[i], b = lColliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (!a.isTrigger && !b.isTrigger || ra == rb || !a.bounds.Intersects(b.bounds)) continue;
                    lNow[PairKey(a, b)] = new KeyValuePair<Collider, Collider>(a, b);
                }
            var lBefore = sTouching;
            sTouching = lNow;
            foreach (var lPair in lNow) SendContact(lPair.Value, lBefore.ContainsKey(lPair.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var lPair in lBefore.Where(p => !lNow.ContainsKey(p.Key)))
                if (Touchable(lPair.Value.Key) && Touchable(lPair.Value.Value)) SendContact(lPair.Value, "OnTriggerExit");
        }

        private static long PairKey(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (long)x << 32 | (uint)y : (long)y << 32 | (uint)x;
        }

        private static bool Touchable(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

        /// <summary>The message goes to the behaviours of each collider's object and of its Rigidbody's object, disabled ones too.</summary>
        private static void SendContact(KeyValuePair<Collider, Collider> pPair, string pMessage)
        {
            foreach (var lSide in new[] { pPair, new KeyValuePair<Collider, Collider>(pPair.Value, pPair.Key) })
            {
                var lSelf = lSide.Key;
                if (!lSelf) continue;
                var lObjects = new List<GameObject> { lSelf.gameObject };
                var lBody = lSelf.attachedRigidbody;
                if (lBody != null && lBody.gameObject != lSelf.gameObject) lObjects.Add(lBody.gameObject);
                foreach (var lObject in lObjects)
                    foreach (var lBehaviour in lObject.GetComponents<MonoBehaviour>()) CallMethod(lBehaviour, pMessage, lSide.Value);
            }
        }
    }
}
