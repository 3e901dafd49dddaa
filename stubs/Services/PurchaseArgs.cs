// Stand-in for the platform SDK's billing: the product a purchase is about.
namespace Gravity.Platform
{
    public class PurchaseArgs
    {
        public string productID;
    }
}
