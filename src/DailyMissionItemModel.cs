/*
 * Wraps one daily mission's table row and server item for binding. The constructor and SetMessage
 * both refresh the view, and each refresh also moves the mission onto or off the DailyMission red
 * point by its current state.
 */
using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// A mission of the day. A completed, unclaimed one counts on the red points.
/// </summary>
public class DailyMissionItemModel : BindableObject
{
    public DailyMissionItemModel(DailyMissionData data, MissionItem message)
    {
        NestDailyMissionData = data;
        NestMessage = message;
        RefreshPropertyChanged();
    }

    public DailyMissionData NestDailyMissionData { get; private set; }

    public DailyMissionData NestData
    {
        get { return NestDailyMissionData; }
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

    public ICommand SelectCommand { get; set; }

    public void SetMessage(MissionItem message)
    {
        NestMessage = message;
        RefreshPropertyChanged();
    }

    public void RefreshPropertyChanged()
    {
        // Only the two message-backed properties are raised here; TargetValue comes from the table
        // row, which is fixed once constructed.
        NotifyPropertyChanged("MissionState");
        NotifyPropertyChanged("CurrentValue");
        // Any state other than Completed removes the item, so a mission that leaves Completed
        // drops off the red point on its next refresh.
        if (MissionState == MissionState.Completed)
            RedPointUtility.AddItem(BaseNodeType.DailyMission, this);
        else
            RedPointUtility.RemoveItem(BaseNodeType.DailyMission, this);
    }
}
