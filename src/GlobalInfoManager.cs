using UnityEngine;

/// <summary>
/// What the menu chose for the round (the map scene and its type), read in the round. Kept across
/// scenes; a copy made by a later load of its scene removes itself.
/// </summary>
public class GlobalInfoManager : MonoBehaviour
{
    private static GlobalInfoManager instance;

    public string CurrentSceneAssets { get; set; }
    public string CurrentGameSceneType { get; set; }

    public static GlobalInfoManager Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
