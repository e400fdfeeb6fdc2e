// Stand-in of the Unity engine, not the engine: the transform hierarchy, time, and the frame that the host runs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            // There is no scale here, so world position combines only the parents' positions and
            // rotations, whereas Unity also applies their scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 up => rotation * Vector3.up;

        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(newParent);
            position = worldPosition;
            rotation = worldRotation;
        }

        /// <summary>Changes the parent keeping the local pose.</summary>
        internal void Attach(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsLastSibling()
        {
            parent?.children.Remove(this);
            parent?.children.Add(this);
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        internal override Component CopyTo(GameObject owner)
        {
            var copy = (Transform)base.CopyTo(owner);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    /// <summary>
    /// Stand-in only: the host's part of the engine. Step runs one frame; Prefab takes an object out
    /// of the scene, as an asset that Instantiate copies.
    /// </summary>
    public static class Engine
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public System.Collections.IEnumerator routine;
            public float wakeTime;
            public int startFrame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, float time)> destroys = new List<(GameObject, float)>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static bool loading, inFrame;
        static int frame, pendingScene = -1;
        internal static int activeScene;

        public static GameObject Prefab(GameObject obj)
        {
            Remove(obj);
            return obj;
        }

        public static void Step(float deltaTime)
        {
            inFrame = true;
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            // Bodies move here only by their velocity, with no gravity, drag or collision
            // response, unlike Unity's physics.
            foreach (Rigidbody body in Live<Rigidbody>()) body.transform.position += body.linearVelocity * Time.deltaTime;
            Triggers();
            Message("Update");
            foreach (var call in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.target.gameObject.inScene) call.target.Send(call.method);
            }
            coroutines.RemoveAll(c => !c.owner.gameObject.inScene || !c.owner.gameObject.activeInHierarchy);
            foreach (Coroutine routine in coroutines.Where(c => c.startFrame < frame && c.wakeTime <= Time.time).ToList())
            {
                coroutines.Remove(routine);
                Resume(routine);
            }
            foreach (Animator animator in Live<Animator>()) animator.Advance(Time.deltaTime);
            foreach (NavMeshAgent agent in Live<NavMeshAgent>()) agent.Move(Time.deltaTime);
            Message("LateUpdate");
            foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
            {
                destroys.Remove(due);
                Remove(due.obj);
            }
            if (pendingScene >= 0) Load(pendingScene);
            Input.ClearDown();
            inFrame = false;
        }

        /// <summary>Enabled components of type T on active objects of the scene.</summary>
        internal static List<T> Live<T>() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToList();

        static void Message(string method)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
                if (script.gameObject.inScene && script.isActiveAndEnabled) script.Send(method);
        }

        /// <summary>Sends OnTriggerEnter to both sides of each pair that began to overlap.</summary>
        static void Triggers()
        {
            List<Collider> colliders = Live<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider a, Collider b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any overlapping pair with a trigger on either side counts here, with no
                    // Rigidbody needed, and only OnTriggerEnter is ever sent. Unity needs a
                    // Rigidbody or CharacterController on one side and also sends OnTriggerStay
                    // and OnTriggerExit.
                    if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b)) && !touching.Contains((b, a))) entered.Add((a, b));
                }
            touching = now;
            foreach (var (a, b) in entered)
            {
                a.gameObject.Send("OnTriggerEnter", b);
                b.gameObject.Send("OnTriggerEnter", a);
            }
        }

        internal static void Resume(Coroutine routine)
        {
            if (!routine.routine.MoveNext()) return;
            // Only WaitForSeconds delays here. Any other yielded value, a nested coroutine
            // included, resumes on the next frame, whereas Unity waits for a nested coroutine to
            // finish.
            routine.wakeTime = Time.time + (routine.routine.Current is WaitForSeconds wait ? wait.seconds : 0f);
            routine.startFrame = frame;
            coroutines.Add(routine);
        }

        /// <summary>Awake for the scripts of an active object and its children that have not had it.</summary>
        internal static void Awaken(GameObject obj)
        {
            if (loading || !obj.inScene || !obj.activeInHierarchy) return;
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
            {
                script.awoken = true;
                script.Send("Awake");
            }
            foreach (Transform child in obj.transform.children.ToList()) Awaken(child.gameObject);
        }

        static void Remove(GameObject obj)
        {
            obj.transform.Attach(null);
            Unlist(obj);

            void Unlist(GameObject o)
            {
                o.inScene = false;
                objects.Remove(o);
                foreach (Transform child in o.transform.children) Unlist(child.gameObject);
            }
        }

        internal static void LoadScene(int index)
        {
            if (inFrame) pendingScene = index;
            else Load(index);
        }

        static void Load(int index)
        {
            pendingScene = -1;
            foreach (GameObject obj in objects.ToList()) Remove(obj);
            destroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            touching.Clear();
            loading = true;
            SceneManager.scenes[index]();
            loading = false;
            activeScene = index;
            foreach (GameObject obj in objects.ToList()) Awaken(obj);
        }
    }
}
