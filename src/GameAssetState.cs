/// <summary>
/// The asset gallery's tab.
/// </summary>
public enum GameAssetState
{
    Building,
    Car,
    Plant,
    People
}
