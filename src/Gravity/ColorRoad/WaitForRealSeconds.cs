/*
 * Lets Unity coroutines wait in real time: MoveNext stays true until Time.realtimeSinceStartup,
 * which ignores timeScale, passes the deadline set at construction.
 */
using UnityEngine;
using System.Collections;

namespace Gravity.ColorRoad
{
    public class WaitForRealSeconds : global::System.Collections.IEnumerator
    {
        float end;

        public WaitForRealSeconds(float seconds)
        {
            end = Time.realtimeSinceStartup + seconds;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return Time.realtimeSinceStartup < end;
        }

        public void Reset()
        {
        }
    }
}
