namespace Gravity.ColorRoad
{
    /// <summary>
    /// The remote server's account data; created on login, which the local mode never raises.
    /// </summary>
    public class AccountMessage
    {
    }
}
