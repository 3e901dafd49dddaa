using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// A map of the main menu's scene list. A Natural scene is open from the start; the others once
/// their unlock item is unlocked.
/// </summary>
public class GameSceneItemModel : BindableObject
{
    private UnlockItem message;
    private bool isSelect;

    /// <summary>
    /// mission: the KPI mission that unlocks the scene, for KPI scenes (the list shows no progress).
    /// </summary>
    public GameSceneItemModel(GameSceneData data, UnlockItem unlock, UnlockMissionData mission)
    {
        NestData = data;
        message = unlock;
    }

    public GameSceneData NestData { get; private set; }

    public UnlockType UnlockType
    {
        get { return NestData.UnlockType; }
    }

    public bool IsUnlock
    {
        get { return UnlockType == UnlockType.Natural || (message != null && message.IsUnlock); }
    }

    public bool IsSelect
    {
        get { return isSelect; }
        set { SetProperty(ref isSelect, value); }
    }

    public ICommand SelectCommand { get; set; }

    public void UpdateMessage(UnlockItem unlock)
    {
        message = unlock;
        NotifyPropertyChanged("IsUnlock");
    }
}
