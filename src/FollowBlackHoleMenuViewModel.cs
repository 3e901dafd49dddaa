/*
 * Holds bindable HUD state for a follow-black-hole mode: a score line, a combo countdown, a list
 * of player black-hole entries, and a kill hint. The kill hint shows either text or the killer's
 * and killed player's heads. Game code calls the public Show, Update, Add and Set methods, which
 * assign properties through SetProperty so bound views follow. CurrentType chooses which kill-hint
 * form is visible. The instance registers as a binding source in Start and removes itself in
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using Gravity.DataBinding;
using Gravity.ColorRoad;

public class FollowBlackHoleMenuViewModel : BindableMonoBehaviour
{
	private const string BindName = "FollowBlackHoleMenuViewModel";

	#region Properites

	/// <summary>
	/// ShowScoreTextInfo selects Text and ShowKillHeadInfo selects HeadIcon.
	/// </summary>
	public enum KillHintType
	{
		Text,
		HeadIcon,
	}

	private string scoreText;
	public string ScoreText
	{
		get{ return scoreText; } 
		set 
		{
			SetProperty (ref scoreText, value);
		} 
	}
		
	AnimatorTrigger comboRemainTimeTrigger = new AnimatorTrigger();
	public AnimatorTrigger ComboRemainTimeTrigger
	{
		get { return comboRemainTimeTrigger; }
		set { 
			SetProperty (ref comboRemainTimeTrigger, value); 
		}
	}

	/// <summary>
	/// Derived from ComboRemainTime with no change notice of its own, so the ComboRemainTime setter
	/// raises one for it. For example, 0 or a negative time hides the countdown.
	/// </summary>
	public bool HideComboRemainTime { 
		get{ return comboRemainTime <= 0; }
	}

	private int comboRemainTime;
	public int ComboRemainTime
	{
		get{ return comboRemainTime; }
		set { 
			// The animation trigger fires only when SetProperty returns true. HideComboRemainTime
			// is notified on every set.
			if (SetProperty (ref comboRemainTime, value))
			{
				ComboRemainTimeTrigger.SetTrigger();
			}

			NotifyPropertyChanged("HideComboRemainTime");
		}
	}

	private string blackHoleScoreText;
	public string BlackHoleScoreText
	{
		get{ return blackHoleScoreText; } 
		set 
		{
			SetProperty (ref blackHoleScoreText, value);
		} 
	}

	private bool isShowBlackHoleScore = false;
	public bool IsShowBlackHoleScore 
	{
		get { return isShowBlackHoleScore; }
		set { SetProperty(ref isShowBlackHoleScore, value); }
	}

	/// <summary>
	/// Read-only and created in Awake, so entries can be added before Start binds the source.
	/// </summary>
	private ObservableList<FollowBlackHoleItemModel> playersItemList;
	public ObservableList<FollowBlackHoleItemModel> PlayersItemList
	{
		get { return playersItemList; }
	}

	private string killerHead;
	public string KillerHead
	{
		get { return killerHead; }
		set { SetProperty(ref killerHead, value); }
	}

	private string killedHead;
	public string KilledHead
	{
		get { return killedHead; }
		set { SetProperty(ref killedHead, value); }
	}

	private bool killerIsFlagHead = false;
	public bool KillerIsFlagHead
	{
		get { return killerIsFlagHead; }
		set { SetProperty(ref killerIsFlagHead, value); }
	}

	private bool killedIsFlagHead = false;
	public bool KilledIsFlagHead
	{
		get { return killedIsFlagHead; }
		set { SetProperty(ref killedIsFlagHead, value); }
	}

	private KillHintType currentType = KillHintType.Text;
	public KillHintType CurrentType
	{
		get { return currentType; }
		set { SetProperty(ref currentType, value); }
	}

	private string headLabelName = string.Empty;
	public string HeadLabelName {
		get {
			return headLabelName;
		}
		set {
			SetProperty (ref headLabelName, value);
		}
	}

	#endregion
	/// <summary>
	/// Awake sets the static field and OnDisable clears it; after a disable the next access
	/// searches the scene and returns null if none is found.
	/// </summary>
	public static FollowBlackHoleMenuViewModel Instance
	{
		get {
			if (!instance)
			{
				instance = FindObjectOfType (typeof(FollowBlackHoleMenuViewModel)) as FollowBlackHoleMenuViewModel;
				if (!instance)
				{
					Debug.Log ("Can not find FollowBlackHoleMenuViewModel instance");
				}
			}

			return instance;
		}
	}

	static FollowBlackHoleMenuViewModel instance;

	void Awake ()
	{
		instance = this;

		playersItemList = new ObservableList<FollowBlackHoleItemModel>();
	}

	// Use this for initialization
	void Start () 
	{
		BindingManager.Instance.AddSource (this, BindName);
	}

	void OnDisable()
	{
		instance = null;
	}

	void OnDestroy()
	{
		BindingManager.Instance.RemoveSource (this);
	}

	public void SetScoreText(string score) {
		// For example, "120" becomes "+ 120".
		ScoreText = "+ " + score;
	}

	/// <summary>
	/// The head label comes from the local player's current label, not from a parameter. It stays
	/// empty when the player has no label or no data is found, and startCount is stored as
	/// StarCount.
	/// </summary>
	public void AddPlayerBalckHoleInfo(string blackHoleName, int blackHoleLevel, string blackHoleIconBg, int startCount) {
		AvatarData curHeadLabel = null;
		if (!string.IsNullOrEmpty (PlayerCharacter.Instance.PlayerMsg.CurrentHeadLabel)) 
		{
			curHeadLabel = GameDataSet.Instance.GetHeadLabelData (PlayerCharacter.Instance.PlayerMsg.CurrentHeadLabel); 
		}

		var headLabelName = string.Empty;
		if (curHeadLabel != null) 
		{
			headLabelName = curHeadLabel.ModelName;
		}

		FollowBlackHoleItemModel item = new FollowBlackHoleItemModel() 
		{
			BlackHoleName = blackHoleName, 
			BlackHoleLevel = blackHoleLevel, 
			BlackHoleIconBg = blackHoleIconBg, 
			StarCount = startCount,
			HeadLabelName =headLabelName,
		};
		playersItemList.Add (item);
	}

	public void ShowScoreTextInfo(string scoreInfo)
	{
		// Switching to Text first makes the bound view show the score form instead of the heads.
		CurrentType = KillHintType.Text;
		IsShowBlackHoleScore = true;
		BlackHoleScoreText = scoreInfo;
	}

	public void HideScoreTextInfo()
	{
		// Only hides the score; CurrentType and the text are left as they are.
		IsShowBlackHoleScore = false;
	}

	public void ShowKillHeadInfo(string killerHead, string killedHead, bool killerIsFlag, bool killedIsFlag)
	{
		// Switches to the head form and leaves IsShowBlackHoleScore unchanged.
		CurrentType = KillHintType.HeadIcon;
		KillerHead = killerHead;
		KilledHead = killedHead;
		KillerIsFlagHead = killerIsFlag;
		KilledIsFlagHead = killedIsFlag;
	}

	public void UpdateComboTime(int time)
	{
		ComboRemainTime = time;
	}

}
