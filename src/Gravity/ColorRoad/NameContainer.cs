using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/Name: names given to the robots.
    /// </summary>
    public class NameContainer
    {
        public List<string> NameDataItems { get; set; }
    }
}
