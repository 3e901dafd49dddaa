// Stand-in for the ads SDK's ad type: the kind of ad an advertisement item shows.

/// <summary>
/// A rewarded video pays the player when finished; an interstitial does not.
/// </summary>
public enum AdsType
{
    RewardedVideo,
    Interstitial,
}
