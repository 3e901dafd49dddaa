using System;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Tells when the remote session logs in or out. The remote mode is left out, so nothing raises
    /// them here.
    /// </summary>
    public class SessionController
    {
        public event Action LoggedIn;
        public event Action LoggedOut;
    }
}
