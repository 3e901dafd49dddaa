/*
 * Declares an empty message class that carries no fields.
 */
namespace Gravity.ColorRoad
{
    public class ItemListMessage
    {
    }
}
