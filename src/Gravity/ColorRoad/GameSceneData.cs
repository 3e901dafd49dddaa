namespace Gravity.ColorRoad
{
    /// <summary>
    /// A map that a round is played on.
    /// </summary>
    public class GameSceneData
    {
        public string ItemID { get; set; }
        public UnlockType UnlockType { get; set; }
        public string UnlockItemID { get; set; }
        public string SceneName { get; set; }
        public string SceneType { get; set; }
        public int Sort { get; set; }
    }
}
