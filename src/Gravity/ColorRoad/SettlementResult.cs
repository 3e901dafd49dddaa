/*
 * Names three settlement outcomes; Success is 0, so it is the default value.
 */
namespace Gravity.ColorRoad
{
    public enum SettlementResult
    {
        Success,
        InvalidID,
        Faild,
    }
}
