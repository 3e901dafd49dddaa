using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/PlayerLevelData, sorted by Level.
    /// </summary>
    public class PlayerLevelContainer
    {
        public List<PlayerLevelData> PlayerLevelItems { get; set; }
    }
}
