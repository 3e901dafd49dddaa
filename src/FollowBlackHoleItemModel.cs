/*
 * Holds the bindable values of the badge over a hole; each property is a plain field whose setter
 * goes through SetProperty, so bound views are told of changes.
 */
using Gravity.DataBinding;

/// <summary>
/// The badge over a hole: its name, level (background and stars) and head label.
/// </summary>
public class FollowBlackHoleItemModel : BindableObject
{
    private string blackHoleName;
    private int blackHoleLevel;
    private string blackHoleIconBg;
    /// <summary>
    /// Kept apart from BlackHoleLevel; nothing here derives the star count from the level, so
    /// callers set both.
    /// </summary>
    private int starCount;
    private string headLabelName;

    public string BlackHoleName { get { return blackHoleName; } set { SetProperty(ref blackHoleName, value); } }
    public int BlackHoleLevel { get { return blackHoleLevel; } set { SetProperty(ref blackHoleLevel, value); } }
    public string BlackHoleIconBg { get { return blackHoleIconBg; } set { SetProperty(ref blackHoleIconBg, value); } }
    public int StarCount { get { return starCount; } set { SetProperty(ref starCount, value); } }
    public string HeadLabelName { get { return headLabelName; } set { SetProperty(ref headLabelName, value); } }
}
