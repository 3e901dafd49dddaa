// Stand-in for the ads SDK's manager: no ad is shown; every ad is available and reports Finished at
// once, unless a test sets it unavailable or sets another result.
using System;

public class AdvertisementManager
{
    public static readonly AdvertisementManager Instance = new AdvertisementManager();

    /// <summary>
    /// Set by tests: false makes every ad unavailable, and Show report Failed.
    /// </summary>
    public bool Available { get; set; } = true;

    /// <summary>
    /// Set by tests: what Show reports while ads are available.
    /// </summary>
    public AdsResult Result { get; set; } = AdsResult.Finished;

    public bool IsRewardVideoAvailable(string adSceneID)
    {
        return Available;
    }

    public void Show(string adSceneID, AdsType type, Action<AdsResult> onResult)
    {
        onResult(Available ? Result : AdsResult.Failed);
    }
}
