// Stand-in for the Android platform SDK bridge: banners, interstitials and platform events; logs what
// it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Gravity.Platform.Android
{
    public class WBServiceProvider
    {
        public static readonly WBServiceProvider Instance = new WBServiceProvider();

        public void OpenAds(string adSceneID)
        {
            Debug.Log("Platform OpenAds " + adSceneID);
        }

        public void CloseAds(string adSceneID)
        {
            Debug.Log("Platform CloseAds " + adSceneID);
        }

        public void SendEvent(string name, Dictionary<string, string> parameters)
        {
            Debug.Log("Platform event " + name + " " + string.Join(", ", parameters));
        }
    }
}
