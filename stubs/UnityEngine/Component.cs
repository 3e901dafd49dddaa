// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started;

        internal override bool Alive { get { return !destroyed && go != null; } }

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }

        public bool CompareTag(string tag) { return go.CompareTag(tag); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public void GetComponentsInChildren<T>(List<T> results) { go.GetComponentsInChildren(results); }
    }

    public class Behaviour : Component
    {
        bool on = true;

        /// <summary>Turning it off or on calls OnDisable/OnEnable of a MonoBehaviour on an active object.</summary>
        public bool enabled
        {
            get { return on; }
            set
            {
                MonoBehaviour b = this as MonoBehaviour;
                if (b == null || on == value || !b.awoken)
                    on = value;
                else
                    Engine.ChangeState(new List<MonoBehaviour> { b }, () => on = value);
            }
        }
    }

    /// <summary>Unity messages (Awake, Start, Update, ...) are found by name, private and inherited ones included.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield at once, then steps it once a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine, null); }

        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, null, routine); }

        /// <summary>Calls the named method of this behaviour after the delay, in scaled time.</summary>
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public class YieldInstruction { }

    /// <summary>Returned by StartCoroutine; yield it to wait for that coroutine to end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal double resumeAt;
        internal Coroutine waitFor, waiter;
        internal bool done;
        internal int steppedFrame;

        internal Coroutine() { }
    }

    /// <summary>Waits in scaled time: it stalls while Time.timeScale is 0.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>Waits in unscaled time; the wait starts when the coroutine first checks it.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        float until = -1f;

        public WaitForSecondsRealtime(float time) { seconds = time; }

        public override bool keepWaiting
        {
            get
            {
                if (until < 0f)
                    until = Time.realtimeSinceStartup + seconds;
                return Time.realtimeSinceStartup < until;
            }
        }
    }
}
