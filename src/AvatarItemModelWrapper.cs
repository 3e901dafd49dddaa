using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// The avatar or head label a panel shows: forwards its source's properties and changes, and
/// reads as nothing (null, Default, 0) without a source.
/// </summary>
public class AvatarItemModelWrapper : BindableObject
{
    public AvatarItemModelWrapper(AvatarItemModel source)
    {
        ReplaceSource(source);
    }

    public AvatarItemModel SourceModel { get; private set; }

    public string ItemID
    {
        get { return SourceModel == null ? null : SourceModel.ItemID; }
    }

    public string ItemName
    {
        get { return SourceModel == null ? null : SourceModel.ItemName; }
    }

    public AvatarData NestData
    {
        get { return SourceModel == null ? null : SourceModel.NestData; }
    }

    public UnlockType UnlockType
    {
        get { return SourceModel == null ? UnlockType.Default : SourceModel.UnlockType; }
    }

    public ItemType AvatarItemType
    {
        get { return SourceModel == null ? ItemType.None : SourceModel.AvatarItemType; }
    }

    public bool IsUnlcok
    {
        get { return SourceModel != null && SourceModel.IsUnlcok; }
    }

    /// <summary>
    /// The gold price of a Currency item; 0 for the others.
    /// </summary>
    public int CurrencyUnlockCost
    {
        get { return UnlockType == UnlockType.Currency ? GameDataSet.Instance.GetCurrencyUnlockData(NestData.UnlockItemID).count : 0; }
    }

    public void ReplaceSource(AvatarItemModel source)
    {
        if (SourceModel != null)
            SourceModel.PropertyChanged -= OnSourcePropertyChanged;
        SourceModel = source;
        if (SourceModel != null)
            SourceModel.PropertyChanged += OnSourcePropertyChanged;
        NotifyAllPropertiesChanged();
    }

    private void OnSourcePropertyChanged(object sender, string propertyName)
    {
        NotifyPropertyChanged(propertyName);
    }
}
