/*
 * Picks between a remote server and a local one; RemoteServer is 0.
 */
namespace Gravity.ColorRoad
{
    public enum ServerMode
    {
        RemoteServer,
        LocalServer,
    }
}
