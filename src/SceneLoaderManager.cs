using UnityEngine.SceneManagement;

/// <summary>
/// Loads a scene alone (back to the main menu).
/// </summary>
public static class SceneLoaderManager
{
    public static void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
