namespace Ninja.Data
{
    /// <summary>
    /// The data of an eatable item that a hole reads when it has swallowed it.
    /// </summary>
    public interface IItemsDataInfo
    {
        EatableType ItemType { get; }

        /// <summary>
        /// The level a hole needs to eat the item.
        /// </summary>
        int GetItemLevel();

        int GetRewardExp();

        /// <summary>
        /// Takes the eaten item out of the round.
        /// </summary>
        void Kill();
    }
}
