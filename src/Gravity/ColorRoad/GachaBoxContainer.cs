/*
 * Holds two tables: box categories with their weights, and the prizes drawn within each category.
 */
using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/GachaBoxData.
    /// </summary>
    public class GachaBoxContainer
    {
        public List<GachaBoxCategory> GachaBoxCategoryItems { get; set; }
        public List<GachaBoxData> GachaBoxItems { get; set; }
    }
}
