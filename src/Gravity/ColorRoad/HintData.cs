namespace Gravity.ColorRoad
{
    /// <summary>
    /// One text shown for a hint tag; a tag may have several.
    /// </summary>
    public class HintData
    {
        public string Tag { get; set; }
        public string Description { get; set; }
    }
}
