/// <summary>
/// The boost chosen before a round.
/// </summary>
public enum PowerUpType
{
    Nomal,
    ScaleUp,
    SpeedUp
}
