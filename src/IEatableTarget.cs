/// <summary>
/// Something a robot can pick as its target: an item or a hole.
/// </summary>
public interface IEatableTarget
{
    /// <summary>
    /// Claims the target (true) or releases it (false), so other robots skip it meanwhile.
    /// </summary>
    void LockTarget(bool locked);
}
