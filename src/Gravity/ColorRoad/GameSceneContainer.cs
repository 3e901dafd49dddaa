using System.Collections.Generic;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Rows of Common/GameSceneData.
    /// </summary>
    public class GameSceneContainer
    {
        public List<GameSceneData> GameSceneItems { get; set; }
    }
}
