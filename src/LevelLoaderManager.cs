using UnityEngine.SceneManagement;

/// <summary>
/// Loads a round: the first scene (the mode's) alone, the others (the map) beside it.
/// </summary>
public static class LevelLoaderManager
{
    public static void LoadScene(string[] scenes)
    {
        SceneManager.LoadScene(scenes[0]);
        for (int i = 1; i < scenes.Length; i++)
            SceneManager.LoadScene(scenes[i], LoadSceneMode.Additive);
    }
}
