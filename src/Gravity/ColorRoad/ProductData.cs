namespace Gravity.ColorRoad
{
    /// <summary>
    /// An in-app product.
    /// </summary>
    public class ProductData
    {
        public string productID { get; set; }
        public ProductDataRef itemRef { get; set; }
    }
}
