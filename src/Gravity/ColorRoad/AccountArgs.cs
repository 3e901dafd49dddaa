/*
 * An empty type with no fields, properties or methods.
 */
namespace Gravity.ColorRoad
{
    public class AccountArgs
    {
    }
}
