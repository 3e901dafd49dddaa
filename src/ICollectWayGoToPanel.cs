/// <summary>
/// A screen that a collect way can open, found by its ViewModelName.
/// </summary>
public interface ICollectWayGoToPanel
{
    string ViewModelName { get; }
    void OpenPanel(string panelName, string tableName);
}
