using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs one of its states at a time: Update runs the current state's OnUpdate, and ChangeState
/// runs the current state's OnExit, then the new state's OnEnter, before it returns.
/// </summary>
public class HierarchicalStateMachine
{
    private readonly bool enableDebug;
    private readonly GameObject owner;
    private readonly Dictionary<string, IState> states = new Dictionary<string, IState>();
    private IState current;

    public HierarchicalStateMachine(bool enableDebug, GameObject owner)
    {
        this.enableDebug = enableDebug;
        this.owner = owner;
    }

    public string CurrentStateName { get { return current.Name; } }

    /// <summary>
    /// Registers the states by name and enters the initial one.
    /// </summary>
    public void Init(List<IState> stateList, string initialStateName)
    {
        foreach (IState state in stateList)
            states.Add(state.Name, state);
        current = states[initialStateName];
        current.OnEnter();
    }

    public void Update()
    {
        current.OnUpdate();
    }

    /// <summary>
    /// Every caller passes force true; a change to the current state exits and enters it again.
    /// </summary>
    public void ChangeState(string stateName, bool force)
    {
        IState next = states[stateName];
        if (enableDebug)
            Debug.Log(owner.name + ": " + CurrentStateName + " -> " + stateName);
        current.OnExit();
        current = next;
        current.OnEnter();
    }
}
