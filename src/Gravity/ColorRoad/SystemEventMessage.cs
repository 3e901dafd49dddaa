/*
 * Declares an empty event message class with no fields or members.
 */
namespace Gravity.ColorRoad
{
    public class SystemEventMessage
    {
    }
}
