/*
 * Declares an empty argument class with no fields or members.
 */
namespace Gravity.ColorRoad
{
    public class ReconnectArgs
    {
    }
}
