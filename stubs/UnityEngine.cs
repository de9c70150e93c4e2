// Stand-in for the Unity engine with its UI and TextMeshPro packages: only the members the module
// calls, plus Time.RunFrame, the frame loop that the host runs in the engine's place.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; } = "";
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new();

        public GameObject(string p_name)
        {
            name = p_name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only sets activeSelf here; Unity's SetActive also makes the children inactive in the
        /// hierarchy and runs OnEnable or OnDisable on their scripts.
        /// </summary>
        public void SetActive(bool p_value) => activeSelf = p_value;

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new() { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Transform : Component
    {
        private readonly List<Transform> _children = new();

        public int childCount => _children.Count;
        public Transform GetChild(int p_index) => _children[p_index];
        /// <summary>
        /// Only appends to the new parent's child list; Unity also removes the transform from its
        /// old parent's children.
        /// </summary>
        public void SetParent(Transform p_parent) => p_parent._children.Add(this);
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine up to its first yield now; Time.RunFrame resumes it.
        public Coroutine StartCoroutine(IEnumerator p_routine)
        {
            Coroutine coroutine = new(p_routine);
            if (coroutine.Step())
                Time.Running.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine p_routine) => Time.Running.Remove(p_routine);
    }

    public sealed class Coroutine
    {
        private readonly IEnumerator _routine;
        internal float WaitLeft;

        internal Coroutine(IEnumerator p_routine) => _routine = p_routine;

        // Runs to the next yield; false once the routine has ended.
        internal bool Step()
        {
            if (!_routine.MoveNext())
                return false;
            WaitLeft = _routine.Current is WaitForSeconds wait ? wait.Seconds : 0;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float p_seconds) => Seconds = p_seconds;
    }

    public static class Time
    {
        internal static readonly List<Coroutine> Running = new();

        public static float deltaTime { get; private set; }

        // One frame: resumes each running coroutine whose wait has run out.
        public static void RunFrame(float p_deltaTime)
        {
            deltaTime = p_deltaTime;
            foreach (Coroutine coroutine in Running.ToArray())
            {
                if (Running.Contains(coroutine) && (coroutine.WaitLeft -= p_deltaTime) <= 0 && !coroutine.Step())
                    Running.Remove(coroutine);
            }
        }
    }

    public static class Mathf
    {
        public static float Max(float p_a, float p_b) => Math.Max(p_a, p_b);
        public static int Min(int p_a, int p_b) => Math.Min(p_a, p_b);
        public static int CeilToInt(float p_value) => (int)Math.Ceiling(p_value);
    }

    public static class Debug
    {
        public static void Log(object p_message) => Console.WriteLine(p_message);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string p_header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float p_min, float p_max) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        /// <summary>
        /// A plain property here; Unity's Image clamps fillAmount to the range 0 to 1.
        /// </summary>
        public float fillAmount { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text { get; set; }
    }
}
