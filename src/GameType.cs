/// <summary>
/// The mode a round is started in: classic, solo or battle royale.
/// </summary>
public enum GameType
{
    NomalGame,
    SoloGame,
    BattleGame
}
