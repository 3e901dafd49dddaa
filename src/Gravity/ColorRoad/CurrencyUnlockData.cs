namespace Gravity.ColorRoad
{
    /// <summary>
    /// Unlock by paying count of a currency.
    /// </summary>
    public class CurrencyUnlockData
    {
        public string ItemID { get; set; }
        public CurrencyType CurrencyType { get; set; }
        public int count { get; set; }
    }
}
