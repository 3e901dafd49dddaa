/*
 * Declares an empty reply class with no fields or members.
 */
namespace Gravity.ColorRoad
{
    public class LoginReplyMessage
    {
    }
}
