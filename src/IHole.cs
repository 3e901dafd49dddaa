/// <summary>
/// A black hole: the player's, a robot's or a tornado.
/// </summary>
public interface IHole
{
}
