// Stand-in for UnityEngine.Random: Unity's ranges (the int form leaves out the max, the float form includes it), seedable.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }

        /// <summary>In [0, 1], both ends included.</summary>
        public static float value { get { return random.Next(0x1000001) / (float)0x1000000; } }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f)
                        return v;
                }
            }
        }

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            return min + value * (max - min);
        }
    }
}
