namespace Gravity.ColorRoad
{
    /// <summary>
    /// Opens a panel of a view model.
    /// </summary>
    public class GoToPanelWayData
    {
        public string ItemID { get; set; }
        public string ViewModelName { get; set; }
        public string PanelName { get; set; }
        public string TableName { get; set; }
    }
}
