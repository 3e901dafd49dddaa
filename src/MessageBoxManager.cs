using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The open message boxes: a stack of modal boxes, and the boxes opened beside them by PendingOpen
/// (the toast). A box shows its args, and its buttons answer through args.resultCallback; it closes
/// only when its caller closes it. A component of the scene, so a scene change drops its boxes and
/// listeners.
/// </summary>
public class MessageBoxManager : MonoBehaviour
{
    /// <summary>
    /// What a box shows, and the callback its buttons answer through.
    /// </summary>
    public class MessageBoxArgs
    {
        public string messageText;
        public string count;
        public string frameBgName;
        public string iconObjectName;
        public string iconName;
        public Action<MessageBoxResult> resultCallback;
    }

    private static MessageBoxManager instance;

    /// <summary>
    /// The modal boxes by name, the top one last.
    /// </summary>
    public readonly List<KeyValuePair<string, MessageBoxArgs>> Boxes = new List<KeyValuePair<string, MessageBoxArgs>>();
    public readonly List<KeyValuePair<string, MessageBoxArgs>> PendingBoxes = new List<KeyValuePair<string, MessageBoxArgs>>();

    private readonly Dictionary<string, Action> openEvents = new Dictionary<string, Action>();
    private readonly Dictionary<string, Action> closeEvents = new Dictionary<string, Action>();

    public static MessageBoxManager Instance
    {
        get
        {
            if (!instance)
                instance = FindObjectOfType<MessageBoxManager>();
            return instance;
        }
    }

    /// <summary>
    /// onOpen runs each time the named box opens, onClose each time it closes.
    /// </summary>
    public void RegisterStateEvent(string boxName, Action onOpen, Action onClose = null)
    {
        Action listeners;
        openEvents.TryGetValue(boxName, out listeners);
        openEvents[boxName] = listeners + onOpen;
        closeEvents.TryGetValue(boxName, out listeners);
        closeEvents[boxName] = listeners + onClose;
    }

    public void Open(string name, MessageBoxArgs args)
    {
        Boxes.Add(new KeyValuePair<string, MessageBoxArgs>(name, args));
        Run(openEvents, name);
    }

    /// <summary>
    /// Opens a box beside the modal ones, which CloseCurrentMessagebox leaves open; every caller
    /// passes layer 0, and it is unused here.
    /// </summary>
    public void PendingOpen(string name, MessageBoxArgs args, int layer)
    {
        PendingBoxes.Add(new KeyValuePair<string, MessageBoxArgs>(name, args));
        Run(openEvents, name);
    }

    /// <summary>
    /// Closes the top modal box, if any. There is no close animation to skip here, so immediate
    /// (true at every call) changes nothing.
    /// </summary>
    public void CloseCurrentMessagebox(bool immediate)
    {
        Close(Boxes, Boxes.Count - 1);
    }

    public void ClosePending(string name, bool immediate)
    {
        Close(PendingBoxes, PendingBoxes.FindIndex(box => box.Key == name));
    }

    private void Close(List<KeyValuePair<string, MessageBoxArgs>> boxes, int index)
    {
        if (index < 0)
            return;
        string name = boxes[index].Key;
        boxes.RemoveAt(index);
        Run(closeEvents, name);
    }

    private static void Run(Dictionary<string, Action> events, string boxName)
    {
        Action listeners;
        if (events.TryGetValue(boxName, out listeners) && listeners != null)
            listeners();
    }
}
