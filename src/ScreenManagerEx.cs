using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu's screen states, a stack over the root "MainMenu", with enter and exit listeners per
/// state, and the overlay panels open beside them. A component of the scene, so a scene change
/// drops its states and listeners with the screens that registered them.
/// </summary>
public class ScreenManagerEx : MonoBehaviour
{
    private static ScreenManagerEx instance;

    /// <summary>
    /// The states from the root up; the last one is current.
    /// </summary>
    public readonly List<string> States = new List<string> { "MainMenu" };
    public readonly HashSet<string> OpenPanels = new HashSet<string>();

    private readonly Dictionary<string, Action> enterEvents = new Dictionary<string, Action>();
    private readonly Dictionary<string, Action> exitEvents = new Dictionary<string, Action>();

    public static ScreenManagerEx Instance
    {
        get
        {
            if (!instance)
                instance = FindObjectOfType<ScreenManagerEx>();
            return instance;
        }
    }

    public string CurrentState { get { return States[States.Count - 1]; } }

    /// <summary>
    /// onEnter runs each time the state becomes current (pushed, or returned to by a pop), onExit
    /// each time it stops being current; a state may have several listeners.
    /// </summary>
    public void RegisterStateEvent(string stateName, Action onEnter, Action onExit = null)
    {
        Action listeners;
        enterEvents.TryGetValue(stateName, out listeners);
        enterEvents[stateName] = listeners + onEnter;
        exitEvents.TryGetValue(stateName, out listeners);
        exitEvents[stateName] = listeners + onExit;
    }

    public void PushState(string stateName)
    {
        Run(exitEvents, CurrentState);
        States.Add(stateName);
        Run(enterEvents, stateName);
    }

    /// <summary>
    /// Back to the previous state; at the root it does nothing.
    /// </summary>
    public void PopState()
    {
        if (States.Count == 1)
            return;
        Run(exitEvents, CurrentState);
        States.RemoveAt(States.Count - 1);
        Run(enterEvents, CurrentState);
    }

    public void OpenPanel(string name)
    {
        OpenPanels.Add(name);
    }

    public void ClosePanel(string name)
    {
        OpenPanels.Remove(name);
    }

    private static void Run(Dictionary<string, Action> events, string stateName)
    {
        Action listeners;
        if (events.TryGetValue(stateName, out listeners) && listeners != null)
            listeners();
    }
}
