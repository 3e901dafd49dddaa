/*
 * Read-only view of a swappable PlayerRewardModel: getters read the current source live, and its
 * PropertyChanged events are raised again from the wrapper under the same names.
 */
using Gravity.DataBinding;

/// <summary>
/// The player's own settlement row: forwards its source's properties and changes, and reads as
/// nothing (null, 0) without a source.
/// </summary>
public class PlayerRewardModelWrapper : BindableObject
{
    public PlayerRewardModelWrapper(PlayerRewardModel source)
    {
        // Goes through ReplaceSource so the first source is subscribed the same way later ones
        // are.
        ReplaceSource(source);
    }

    public PlayerRewardModel SourceModel { get; private set; }

    public int Score { get { return SourceModel == null ? 0 : SourceModel.Score; } }
    public int RankNumber { get { return SourceModel == null ? 0 : SourceModel.RankNumber; } }
    public string PlayerName { get { return SourceModel == null ? null : SourceModel.PlayerName; } }
    public string RewardBg { get { return SourceModel == null ? null : SourceModel.RewardBg; } }
    public string HeadIcon { get { return SourceModel == null ? null : SourceModel.HeadIcon; } }
    public bool IsFlagHead { get { return SourceModel != null && SourceModel.IsFlagHead; } }
    public int ExpNumber { get { return SourceModel == null ? 0 : SourceModel.ExpNumber; } }
    public int RewardNumber { get { return SourceModel == null ? 0 : SourceModel.RewardNumber; } }

    public void ReplaceSource(PlayerRewardModel source)
    {
        // Unsubscribing first stops the old source's changes reaching the wrapper; passing the
        // same source again leaves exactly one subscription.
        if (SourceModel != null)
            SourceModel.PropertyChanged -= OnSourcePropertyChanged;
        SourceModel = source;
        if (SourceModel != null)
            SourceModel.PropertyChanged += OnSourcePropertyChanged;
        // A null name makes bound views reread every property after the swap, including the
        // defaults when the source is null.
        NotifyAllPropertiesChanged();
    }

    private void OnSourcePropertyChanged(object sender, string propertyName)
    {
        NotifyPropertyChanged(propertyName);
    }
}
