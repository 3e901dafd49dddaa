/// <summary>
/// The last round's rank and what it paid.
/// </summary>
public class PlayerRankInfoRecord
{
    public int rank;
    public int rankExpReward;
    public int rankCurrencyReward;
}
