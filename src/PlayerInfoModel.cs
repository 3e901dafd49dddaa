/*
 * Bindable ranking row; every setter goes through SetProperty, so bound views hear only real
 * changes.
 */
using Gravity.DataBinding;

/// <summary>
/// A row of the round's ranking: a hole's player, head and score.
/// </summary>
public class PlayerInfoModel : BindableObject
{
    private string playerName;
    private string headIcon;
    private bool isFlagHead;
    private int score;
    private int rankNumber;
    private string playerIndentifier;
    private int level;
    private bool isPlayer;

    /// <summary>
    /// CallerMemberName gives the property's own name: setting PlayerName from null to a name
    /// raises PropertyChanged with PlayerName, and setting it to the same name again raises
    /// nothing.
    /// </summary>
    public string PlayerName { get { return playerName; } set { SetProperty(ref playerName, value); } }
    public string HeadIcon { get { return headIcon; } set { SetProperty(ref headIcon, value); } }
    public bool IsFlagHead { get { return isFlagHead; } set { SetProperty(ref isFlagHead, value); } }
    /// <summary>
    /// Score 10 to 12 raises Score; 12 to 12 is silent.
    /// </summary>
    public int Score { get { return score; } set { SetProperty(ref score, value); } }
    public int RankNumber { get { return rankNumber; } set { SetProperty(ref rankNumber, value); } }
    public string PlayerIndentifier { get { return playerIndentifier; } set { SetProperty(ref playerIndentifier, value); } }
    public int Level { get { return level; } set { SetProperty(ref level, value); } }
    public bool IsPlayer { get { return isPlayer; } set { SetProperty(ref isPlayer, value); } }
}
