// Stand-in for the platform SDK's billing: the catalogue of products registered with it.
using System.Collections.Generic;
using Gravity.ColorRoad;

namespace Gravity.Platform
{
    public class ProductCollection
    {
        private List<ProductData> products = new List<ProductData>();

        public void AddProductData(ProductData product)
        {
            products.Add(product);
        }
    }
}
