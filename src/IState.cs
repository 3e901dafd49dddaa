/// <summary>
/// A state of a HierarchicalStateMachine, known by its Name.
/// </summary>
public interface IState
{
    string Name { get; }
    void OnEnter();
    void OnUpdate();
    void OnExit();
}
