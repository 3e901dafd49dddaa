/// <summary>
/// The answer a message box's buttons give.
/// </summary>
public enum MessageBoxResult
{
    Yes,
    No,
}
