// Stand-in for the analytics SDK's manager: logs the events it is sent.
using Newtonsoft.Json;
using UnityEngine;

public class AnalyticsManager
{
    public static readonly AnalyticsManager Instance = new AnalyticsManager();

    public void SendEvent(string eventName)
    {
        Debug.Log("Analytics event " + eventName);
    }

    /// <summary>
    /// Logs the payload's type name and its public fields.
    /// </summary>
    public void SendEvent(object payload)
    {
        Debug.Log("Analytics event " + payload.GetType().Name + " " + JsonConvert.SerializeObject(payload));
    }
}
