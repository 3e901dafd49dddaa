/*
 * Exposes an item's type and ID, both read-only.
 */
namespace Gravity.ColorRoad
{
    public interface IItemData
    {
        ItemType ItemType
        {
            get;
        }

        string ItemID
        {
            get;
        }
    }
}
