// Stand-in for the ads SDK's show result: how a shown ad ended.

/// <summary>
/// Success and Succeeded are other spellings of Finished (the ad was watched to its end).
/// </summary>
public enum AdsResult
{
    Failed,
    Skipped,
    Finished,
    Success = Finished,
    Succeeded = Finished,
}
