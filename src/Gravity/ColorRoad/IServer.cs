/*
 * Declares a server driven through three parameterless calls: Init, Update and Shutdown.
 */
using Gravity;
using Gravity.ColorRoad;
using Lidgren.Network;
using Newtonsoft.Json;
using UnityEngine;

namespace Gravity.ColorRoad
{
    public interface IServer
    {
        void Init();
        void Update();
        void Shutdown();
    }
}
