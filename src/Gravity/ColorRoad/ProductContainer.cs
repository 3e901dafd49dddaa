using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/ProductData.
    /// </summary>
    public class ProductContainer
    {
        public List<ProductData> Products { get; set; }
    }
}
