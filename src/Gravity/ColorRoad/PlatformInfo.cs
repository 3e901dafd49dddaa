/*
 * Declares an empty class that carries no data or behavior.
 */
namespace Gravity.ColorRoad
{
    public class PlatformInfo
    {
    }
}
