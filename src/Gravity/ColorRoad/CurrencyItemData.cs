namespace Gravity.ColorRoad
{
    /// <summary>
    /// A currency item; no table fills these yet.
    /// </summary>
    public class CurrencyItemData
    {
    }
}
