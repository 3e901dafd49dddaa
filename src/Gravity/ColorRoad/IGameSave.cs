/*
 * Declares a versioned save; Update receives the previous save and returns a bool.
 */
namespace Gravity.ColorRoad
{
    public interface IGameSave
    {
        string VersionString { get; }

        void Load();

        bool Update(IGameSave last);

        void Setup();
    }
}
