namespace Gravity.ColorRoad
{
    /// <summary>
    /// One level of a hole; ExpData is the total experience that reaches the next level.
    /// </summary>
    public class HoleItemData
    {
        public int Level { get; set; }
        public float HoleScale { get; set; }
        public float MoveSpeed { get; set; }
        public float CameraUpRate { get; set; }
        public int ExpData { get; set; }
        public int RewardExp { get; set; }
    }
}
