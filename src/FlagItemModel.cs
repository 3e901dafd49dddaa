/*
 * Holds one bindable flag entry: an icon name, a selected flag and a head-icon flag, each stored
 * through SetProperty, plus a select command that any code may replace.
 */
using Gravity.DataBinding;

public class FlagItemModel : BindableObject
{
    #region Field

    private string iconName;
    private bool selected;
    private bool isHeadIcon;

    #endregion
    #region Property

    public string IconName { get { return iconName; } set { SetProperty(ref iconName, value); } }
    public bool Selected { get { return selected; } set { SetProperty(ref selected, value); } }
    public bool IsHeadIcon { get { return isHeadIcon; } set { SetProperty(ref isHeadIcon, value); } }

    public ICommand SelectCommand { get; set; }

    #endregion
}
