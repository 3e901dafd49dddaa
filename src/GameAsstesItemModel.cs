/*
 * Wraps one gallery asset's table row for binding: the read-only properties pass straight through
 * to that row, while unlock state, colour, images and selection are view state that the gallery
 * sets and SetProperty announces.
 */
using Gravity.ColorRoad;
using Gravity.DataBinding;

/// <summary>
/// An asset of the gallery: its data, and what the gallery shows of it.
/// </summary>
public class GameAsstesItemModel : BindableObject
{
    /// <summary>
    /// Fixed at construction; its pass-through properties never raise change events, so a different
    /// row needs a new model.
    /// </summary>
    private readonly AssetsData data;
    private bool isUnlock;
    private string setColor;
    private string bgImageName;
    private string assetImageName;
    private bool isSelect;

    public GameAsstesItemModel(AssetsData data)
    {
        this.data = data;
    }

    public string AssetItemID
    {
        get { return data.ItemID; }
    }

    public ItemType ItemState
    {
        get { return data.ItemType; }
    }

    public string AssetName
    {
        get { return data.AssetName; }
    }

    public string AssetInfo
    {
        get { return data.AssetInfo; }
    }

    public string BigImageName
    {
        get { return data.BigImageName; }
    }

    public string ShadowImageName
    {
        get { return data.ShadowImageName; }
    }

    public string UnlockItemID
    {
        get { return data.UnlockItemID; }
    }

    /// <summary>
    /// False while the asset is not open yet.
    /// </summary>
    public bool IsCanUnlock
    {
        get { return data.IsCanUnlock; }
    }

    /// <summary>
    /// Separate from IsCanUnlock: that one comes from the table, while this one is set from outside
    /// and can differ from it.
    /// </summary>
    public bool IsUnlock
    {
        get { return isUnlock; }
        set { SetProperty(ref isUnlock, value); }
    }

    public string SetColor
    {
        get { return setColor; }
        set { SetProperty(ref setColor, value); }
    }

    public string BgImageName
    {
        get { return bgImageName; }
        set { SetProperty(ref bgImageName, value); }
    }

    public string AssetImageName
    {
        get { return assetImageName; }
        set { SetProperty(ref assetImageName, value); }
    }

    public bool IsSelect
    {
        get { return isSelect; }
        set { SetProperty(ref isSelect, value); }
    }

    /// <summary>
    /// Left for the owner to assign; nothing here sets or runs it.
    /// </summary>
    public ICommand SelectCommand { get; set; }
}
