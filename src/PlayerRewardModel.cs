/*
 * Bindable settlement row whose eight setters all notify through SetProperty with their own
 * property names.
 */
using Gravity.DataBinding;

/// <summary>
/// A row of the settlement: a player's rank, score and reward.
/// </summary>
public class PlayerRewardModel : BindableObject
{
    private int score;
    private int rankNumber;
    private string playerName;
    private string rewardBg;
    private string headIcon;
    private bool isFlagHead;
    private int expNumber;
    private int rewardNumber;

    /// <summary>
    /// Equal values are skipped: with Score at 3, writing 5 then 5 again raises one PropertyChanged
    /// named Score.
    /// </summary>
    public int Score { get { return score; } set { SetProperty(ref score, value); } }
    public int RankNumber { get { return rankNumber; } set { SetProperty(ref rankNumber, value); } }
    public string PlayerName { get { return playerName; } set { SetProperty(ref playerName, value); } }
    public string RewardBg { get { return rewardBg; } set { SetProperty(ref rewardBg, value); } }
    public string HeadIcon { get { return headIcon; } set { SetProperty(ref headIcon, value); } }
    public bool IsFlagHead { get { return isFlagHead; } set { SetProperty(ref isFlagHead, value); } }
    public int ExpNumber { get { return expNumber; } set { SetProperty(ref expNumber, value); } }
    /// <summary>
    /// These names match PlayerRewardModelWrapper's properties, which forward these notifications
    /// unchanged under the same names.
    /// </summary>
    public int RewardNumber { get { return rewardNumber; } set { SetProperty(ref rewardNumber, value); } }
}
