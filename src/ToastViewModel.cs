/*
 * Shows short toast messages. ShowText opens the toast message box, sets the bound text and pop
 * trigger, and restarts a coroutine that closes the box duration seconds of real time after the
 * latest call.
 */
using UnityEngine;
using System.Collections;
using Gravity.DataBinding;
using UnityEngine.UI;

public class ToastViewModel : BindableMonoBehaviour
{
    public float duration = 2;
    public float coolDown = 30;
    const string BindingName = "ToastViewModel";
    public static ToastViewModel instance;

	AnimatorTrigger generalPopEvent = new AnimatorTrigger();

	public AnimatorTrigger GeneralPopEvent
	{
		get { return generalPopEvent; }
		set 
		{ 
			SetProperty(ref generalPopEvent, value);
		}
	}

    float lastShowTime = float.MinValue;
    string description;
    public string Description
    {
        get { return description; }
        set { SetProperty(ref description, value); }
    }

    public static ToastViewModel Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType(typeof(ToastViewModel)) as ToastViewModel;
                if (!instance)
                    Debug.Log("Can not find ToastViewModel instance");
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        BindingManager.Instance.AddSource(this, BindingName);
    }

    /// <summary>
    /// Clearing the static on disable makes Instance search the scene again.
    /// </summary>
    void OnDisable()
    {
        instance = null;
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    Coroutine closeTask = null;
    IEnumerator CloseToast()
    {
        yield return new WaitForSecondsRealtime(duration);
        MessageBoxManager.Instance.ClosePending("ToastMessageBox", true);
        closeTask = null;
    }

    /// <summary>
    /// popLockInfo == false show text immediately
    /// popLockInfo == true can show text with cooldown.
    /// </summary>
    public void ShowText(string text, bool popLockInfo = false)
    {
        // The cooldown applies only to locked calls, and only locked calls move lastShowTime; e.g.
        // with coolDown 30, locked calls at 10 and 25 seconds show only the first, and a locked
        // call at 41 shows again.
        if (popLockInfo && Time.unscaledTime - lastShowTime < coolDown)
            return ;
        if (popLockInfo)
            lastShowTime = Time.unscaledTime;

        // The box is opened only when no close is pending, so a new text during a visible toast
        // just replaces the words.
        if (closeTask == null)
        {
            MessageBoxManager.Instance.PendingOpen("ToastMessageBox", ScreenPanelsContainer.DummyMsgBoxArgs, 0);
        }

		Description = text;

		GeneralPopEvent.ResetTrigger ();
		GeneralPopEvent.SetTrigger ();

        // Stopping the old close coroutine keeps the toast up for a full duration after the latest
        // text.
        if (closeTask != null)
            StopCoroutine(closeTask);
        closeTask = StartCoroutine(CloseToast());
    }
}
