namespace Ninja.Data
{
    /// <summary>
    /// What an eaten item counts as in the round's statistics and KPIs.
    /// </summary>
    public enum EatableType
    {
        Building,
        Car,
        Human
    }
}
