using UnityEngine;

/// <summary>
/// Carries the last round's reward from the round to the main menu, which shows it. Kept across
/// scenes; a copy made by a later load of its scene removes itself.
/// </summary>
public class RewardGetter : MonoBehaviour
{
    private static RewardGetter instance;

    /// <summary>
    /// Null until a round has paid, and again once the main menu has shown it.
    /// </summary>
    public PlayerRankInfoRecord rankInfoRecord;

    public static RewardGetter Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetRankRewardInfo(int rank, int exp, int currency)
    {
        rankInfoRecord = new PlayerRankInfoRecord { rank = rank, rankExpReward = exp, rankCurrencyReward = currency };
    }
}
