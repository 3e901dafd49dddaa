using Gravity.ColorRoad;

/// <summary>
/// A screen that a collect way can select an item on.
/// </summary>
public interface ICollectWaySelectItem
{
    string ViewModelName { get; }
    void SelectItem(ItemType itemType, string itemID);
}
