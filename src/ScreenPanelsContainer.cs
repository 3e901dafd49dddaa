/// <summary>
/// What the screens' panels share.
/// </summary>
public static class ScreenPanelsContainer
{
    /// <summary>
    /// Empty args for the boxes that show nothing of their caller's.
    /// </summary>
    public static readonly MessageBoxManager.MessageBoxArgs DummyMsgBoxArgs = new MessageBoxManager.MessageBoxArgs();
}
