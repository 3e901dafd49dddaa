using System;
using System.Collections;
using UnityEngine;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Runs scheduled actions as coroutines on its own object, which is kept across scenes.
    /// </summary>
    public class TimeService : MonoBehaviour
    {
        private static TimeService instance;

        /// <summary>
        /// Created on first use, and again when its object has been destroyed.
        /// </summary>
        public static TimeService Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("TimeService");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<TimeService>();
                }
                return instance;
            }
        }

        /// <summary>
        /// Waits the delay in real time, then runs the action once. A zero or negative delay runs it
        /// as soon as the task starts.
        /// </summary>
        public IEnumerator CreateScheduledAction(Action action, TimeSpan delay)
        {
            yield return new WaitForRealSeconds((float)delay.TotalSeconds);
            action();
        }

        public void StartTask(IEnumerator task)
        {
            StartCoroutine(task);
        }

        /// <summary>
        /// May be called from inside the task itself.
        /// </summary>
        public void StopTask(IEnumerator task)
        {
            StopCoroutine(task);
        }
    }
}
