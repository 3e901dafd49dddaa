/*
 * Makes a level item react when a hole touches it. A small state machine built in Start has three
 * states: a resting state, a wobble played when the eater is close to but below the required
 * level, and a pull toward the eater that ends by firing a completion callback. DoAdsorbe is the
 * entry point: it picks the state and stores the eater and callback, which the pull state reads
 * each frame and clears on exit. Both animated states run on unscaled time.
 */
using UnityEngine;


public class AdsorbedItem : MonoBehaviour, IAdsorbed
{

    public ItemInfo itemInfo;
    
    [Header("adsorb")]
    public float adsorbedDuration = 0.5f;
    public AnimationCurve adsorbeYCurve;
    public float adsorbeYOffset = 0;

    [Header("hint")]
    public float cantAdsorbeDuration = 1.0f;
    [Tooltip("between 0 and 1")]
    public AnimationCurve cantAdsorbeXCurve;
    public AnimationCurve cantAdsorbeYCurve;
    public AnimationCurve cantAdsorbeZCurve;

    /// <summary>
    /// How many levels below itemInfo.eatLevel an eater still triggers the wobble; e.g. with
    /// eatLevel 5 and 2 here, levels 3 and 4 wobble while level 2 gets nothing.
    /// </summary>
    public int hintLessLevel = 0;
    public bool enableDebug;
    private HierarchicalStateMachine hsm;

    private PlayerController killer;

    private System.Action<GameObject> finishEatCallBack;

    void Start()
    {
        hsm = new HierarchicalStateMachine(enableDebug, gameObject);
        System.Collections.Generic.List<IState> elements = new System.Collections.Generic.List<IState>();
        elements.Add(new NomalState(this, hsm));
        elements.Add(new CantEatHintState(this, hsm));
        elements.Add(new DoEatedState(this, hsm));
        hsm.Init(elements, "NomalState");
    }

    void Update()
    {
        hsm.Update();

    }
    //when be killed
    //call from PlayerController.OnTriggerEnter or Robot...
    public bool DoAdsorbe(PlayerController killer, System.Action<GameObject> eatCallBack = null)
    {
        // check level whether allow eat this.
        int killerLevel = killer.GetItemLevel();
        // Every path below the eat level returns false, whether or not the wobble starts.
        if (killerLevel < itemInfo.eatLevel)
        {
            // cant be eat , then hint
            if (killerLevel >= itemInfo.eatLevel - hintLessLevel)
            {
                // Repeated touches during a running wobble do not restart it, and only the player
                // can trigger it.
                if (hsm.CurrentStateName == "CantEatHintState") { return false; }
                if (killer.isPlayer == false) { return false; }
                hsm.ChangeState("CantEatHintState", true);
            }
            return false;

        }
        //can be eat : DoEatedState
        if (hsm.CurrentStateName == "DoEatedState") { return false; }
        // Eater and callback are kept on the component because DoEatedState reads them every frame
        // and on exit; a second eater is refused while a pull is running.
        this.killer = killer;
        this.finishEatCallBack = eatCallBack;
        hsm.ChangeState("DoEatedState", true);
        return true;
    }




    class NomalState : State<AdsorbedItem>
    {
        public NomalState(AdsorbedItem owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }
    }



    class CantEatHintState : State<AdsorbedItem>
    {
        public CantEatHintState(AdsorbedItem owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        float timer;
        Quaternion preRotation;
        public override void OnEnter()
        {
            base.OnEnter();
            timer = 0;
            preRotation = owner.transform.rotation;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Leaves the hint state once the duration has passed, keeping the rotation OnExit
            // restored.
            if (timer > owner.cantAdsorbeDuration)
            {
                hsm.ChangeState("NomalState", true);
                return;
            }

            // Unscaled time keeps the wobble running even when the time scale is zero.
            timer += Time.unscaledDeltaTime;
            float progress = Mathf.Clamp01(timer / owner.cantAdsorbeDuration);

            // X and Y curve values are scaled to tens of degrees and Z is used as is; a curve
            // value of 0.5 tilts X by 5 degrees from the starting rotation.
            float x = preRotation.eulerAngles.x + owner.cantAdsorbeXCurve.Evaluate(progress) * 10.0f;
            float y = preRotation.eulerAngles.y + owner.cantAdsorbeYCurve.Evaluate(progress) * 10.0f;
            float z = preRotation.eulerAngles.z + owner.cantAdsorbeZCurve.Evaluate(progress);

            owner.transform.rotation = Quaternion.Euler(new Vector3(x, y, z));
        }
        public override void OnExit()
        {
            base.OnExit();
            // Restores the rotation captured in OnEnter, so the item ends at its pre-wobble
            // rotation wherever the wobble was cut off.
            owner.transform.rotation = preRotation;
        }
    }

    class DoEatedState : State<AdsorbedItem>
    {
        public DoEatedState(AdsorbedItem owner, HierarchicalStateMachine hsm) : base(owner, hsm) { }

        float timer;
        float yAxisDelta;
        float preYAxis;
        Vector3 prePosation;

        public override void OnEnter()
        {
            base.OnEnter();
            timer = 0;
            // The offset, later scaled by the y curve and added to the starting height.
            yAxisDelta = owner.adsorbeYOffset;
            preYAxis = owner.transform.position.y;
            prePosation = owner.transform.position;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (timer > owner.adsorbedDuration)
            {
                hsm.ChangeState("NomalState", true);
            }
            if (owner.killer == null)
            {
                hsm.ChangeState("NomalState", true);
                return;
            }
            timer += Time.unscaledDeltaTime;
            float progress = Mathf.Clamp01(timer / owner.adsorbedDuration);
            // Slerps from the current position rather than the start, so each frame closes part of
            // the remaining gap and progress 1 lands on the eater; e.g. with duration 0.5,
            // progress is 0.5 after 0.25 s.
            Vector3 position = Vector3.Slerp(owner.transform.position, owner.killer.transform.position, progress);
            float deltaY = owner.adsorbeYCurve.Evaluate(progress);
            // Height ignores the slerp: it is the starting height plus the offset scaled by the y
            // curve at the current progress.
            position.y = preYAxis + yAxisDelta * deltaY;
            owner.transform.position = position;
        }

        public override void OnExit()
        {
            base.OnExit();

            // Without an eater or a callback the item snaps back to where the pull started;
            // otherwise the callback runs once and is cleared, leaving the item where the pull
            // left it.
            if (owner.killer == null || owner.finishEatCallBack == null)
            {
                owner.transform.position = prePosation;
            }
            else
            {
                owner.finishEatCallBack(owner.gameObject);
                owner.finishEatCallBack = null;
            }
            owner.killer = null;
        }
    }

    [ContextMenu("InitItemRefrence")]
    public void InitItemRefrenceInEditor()
    {
        // Editor helper that fills itemInfo from the same GameObject.
        itemInfo = GetComponent<ItemInfo>();
    }
}
