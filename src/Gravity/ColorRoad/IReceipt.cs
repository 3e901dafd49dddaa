/*
 * Read-only purchase data: product ID, vendor, currency code, and numeric and formatted price.
 */
namespace Gravity.ColorRoad
{
    //Platform bill
    public interface IReceipt
    {
        string CurrencyCode { get; }
        string FormattedPrice { get; }
        double Price { get; }
        string ProductID { get; }
        string Vendor { get; }
    }
}
