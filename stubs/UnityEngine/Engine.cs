// Stand-in only (no Unity API): the frame loop that the host and the tests drive.
namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
        }

        /// <summary>Starts the engine afresh: no objects, clocks at zero.</summary>
        public static void Reset()
        {
            Time.Reset();
        }
    }
}
