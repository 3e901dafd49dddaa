/// <summary>
/// The stars of the player's level icon.
/// </summary>
public enum LevelState
{
    OneStar,
    TwoStar,
    ThreeStar
}
