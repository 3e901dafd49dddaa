using System;
using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// An avatar or a head label: its data, its unlock item (owned once unlocked), the KPI mission
/// that unlocks it, and a time-limited ownership that counts down and ends the ownership when it
/// runs out.
/// </summary>
public class AvatarItemModel : BindableObject
{
    private bool isEquiped;
    private UnlockMissionData missionData;
    private TermlyItem termlyMessage;
    private TimeSpan remainTime;

    /// <summary>
    /// unlock: null while the item is not in the bag.
    /// </summary>
    public AvatarItemModel(AvatarData data, UnlockItem unlock)
    {
        NestData = data;
        MessageData = unlock;
        AvatarItemType = GameDataSet.Instance.headLabelDataDictionary.ContainsKey(data.ItemID) ? ItemType.HeadLabel : ItemType.Avatar;
    }

    public AvatarData NestData { get; private set; }
    public ItemType AvatarItemType { get; private set; }
    public UnlockItem MessageData { get; private set; }
    public MissionItem MissionMessage { get; private set; }

    /// <summary>
    /// The list position the skin panel's view gave it.
    /// </summary>
    public int IndexOfAvatarList { get; set; }

    public string ItemID
    {
        get { return NestData.ItemID; }
    }

    public string ItemName
    {
        get { return NestData.ItemName; }
    }

    public string ModelName
    {
        get { return NestData.ModelName; }
    }

    public UnlockType UnlockType
    {
        get { return NestData.UnlockType; }
    }

    public bool IsUnlcok
    {
        get { return MessageData != null && MessageData.IsUnlock; }
    }

    /// <summary>
    /// The unlock mission's progress, as "value/target"; null without one.
    /// </summary>
    public string MissionProgress
    {
        get { return MissionMessage == null ? null : MissionMessage.CurrentValue + "/" + missionData.TargetValue; }
    }

    public bool IsTimeLimit
    {
        get { return termlyMessage != null && termlyMessage.State != TermlyState.OverTime && remainTime > TimeSpan.Zero; }
    }

    /// <summary>
    /// The time-limited ownership's time left, as hh:mm:ss; null without one.
    /// </summary>
    public string CountDown
    {
        get { return IsTimeLimit ? string.Format("{0:00}:{1:00}:{2:00}", (int)remainTime.TotalHours, remainTime.Minutes, remainTime.Seconds) : null; }
    }

    public bool IsEquiped
    {
        get { return isEquiped; }
        set { SetProperty(ref isEquiped, value); }
    }

    public void UpdateMessage(UnlockItem unlock)
    {
        MessageData = unlock;
        UpdateProperties();
    }

    public void UpdateProperties()
    {
        NotifyPropertyChanged("IsUnlcok");
        NotifyPropertyChanged("MissionProgress");
    }

    public void InitMissionMessage(MissionItem mission, UnlockMissionData data)
    {
        MissionMessage = mission;
        missionData = data;
    }

    public void UpdateTermlyMessage(TermlyItem termly)
    {
        termlyMessage = termly;
        remainTime = termly.UnlockTime - TimeUtility.Now();
        NotifyPropertyChanged("IsTimeLimit");
        NotifyPropertyChanged("CountDown");
    }

    /// <summary>
    /// When the time runs out, the skin panel drops the avatar and the server marks it over time.
    /// </summary>
    public void UpdateCountDown(TimeSpan delta)
    {
        remainTime -= delta;
        NotifyPropertyChanged("CountDown");
        if (remainTime > TimeSpan.Zero)
            return;
        NotifyPropertyChanged("IsTimeLimit");
        AvatarViewModel.Instance.RemoveTimeOverAvatar(this);
        AvatarViewModel.Instance.RefreshTermlyDataState();
    }
}
