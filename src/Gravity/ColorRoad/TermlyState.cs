namespace Gravity.ColorRoad
{
    /// <summary>
    /// The state of a time-limited (termly) item: just granted, in its time, or expired.
    /// </summary>
    public enum TermlyState
    {
        New,
        OnTime,
        OverTime,
    }
}
