using System;
using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// An achievement goal. Goals order by mission ID, which is their order within a category. A
/// completed, unclaimed goal counts on the red points.
/// </summary>
public class AchivementItemModel : BindableObject, IComparable<AchivementItemModel>
{
    private bool currentCategoryValue;

    /// <summary>
    /// message: null while the mission is not in the bag; it then shows as uncompleted.
    /// </summary>
    public AchivementItemModel(AchievementMissionData data, MissionItem message)
    {
        NestAchivementData = data;
        NestMessage = message ?? new MissionItem { MissionID = data.MissionID };
        RefreshPropertyChanged();
    }

    public AchievementMissionData NestAchivementData { get; private set; }

    public AchievementMissionData NestData
    {
        get { return NestAchivementData; }
    }

    public MissionItem NestMessage { get; private set; }

    public MissionState MissionState
    {
        get { return NestMessage.State; }
    }

    public int CurrentValue
    {
        get { return NestMessage.CurrentValue; }
    }

    public int TargetValue
    {
        get { return NestData.TargetValue; }
    }

    /// <summary>
    /// True for the goal its category shows now.
    /// </summary>
    public bool CurrentCategoryValue
    {
        get { return currentCategoryValue; }
        set { SetProperty(ref currentCategoryValue, value); }
    }

    public ICommand SelectCommand { get; set; }

    public void SetMessage(MissionItem message)
    {
        NestMessage = message;
        RefreshPropertyChanged();
    }

    public void RefreshPropertyChanged()
    {
        NotifyPropertyChanged("MissionState");
        NotifyPropertyChanged("CurrentValue");
        BaseNodeType category = NestData.AchivementType == AchivementMissionType.Game ? BaseNodeType.AchivementGame : BaseNodeType.AchivementPlayer;
        if (MissionState == MissionState.Completed)
            RedPointUtility.AddItem(category, this);
        else
            RedPointUtility.RemoveItem(category, this);
    }

    public int CompareTo(AchivementItemModel other)
    {
        return NestData.MissionID.CompareTo(other.NestData.MissionID);
    }
}
