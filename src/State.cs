/// <summary>
/// Base of the states that an owner's machine runs; a state's name is its class name, and its
/// hooks do nothing unless overridden.
/// </summary>
public abstract class State<T> : IState
{
    protected T owner;
    protected HierarchicalStateMachine hsm;

    protected State(T owner, HierarchicalStateMachine hsm)
    {
        this.owner = owner;
        this.hsm = hsm;
    }

    public string Name { get { return GetType().Name; } }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnExit()
    {
    }
}
