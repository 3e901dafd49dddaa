/*
 * Small shared helpers: swapping two variables and drawing a non-negative random int.
 */
namespace Gravity
{
    public static class Utility
    {
        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        public static int GenerateRandomInt32()
        {
            return System.Random.Shared.Next();
        }
    }
}
