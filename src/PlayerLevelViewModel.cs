/*
 * Holds a boolean event and an empty idle state for a hierarchical state machine owned by this
 * view model.
 */
using Gravity.DataBinding;

public class PlayerLevelViewModel : BindableMonoBehaviour
{
    private BooleanEvent flyTrigger = new BooleanEvent();

    //IdleState: 空闲状态
    private class IdleState : State<PlayerLevelViewModel>
    {
        public IdleState(PlayerLevelViewModel owner, HierarchicalStateMachine hsm)
            : base(owner, hsm)
        {
        }
    }
}
