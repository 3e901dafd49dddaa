/// <summary>
/// A screen that a collect way can start a round from.
/// </summary>
public interface ICollectStartGame
{
    string ViewModelName { get; }
    void StartGame(GameType gameType);
}
