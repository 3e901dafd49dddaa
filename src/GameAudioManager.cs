using UnityEngine;

/// <summary>
/// Plays the one-shot sounds (unlocks, level-ups) by clip name on the AudioSource beside it. Kept
/// across scenes; a copy made by a later load of its scene removes itself.
/// </summary>
public class GameAudioManager : MonoBehaviour
{
    private static GameAudioManager instance;

    /// <summary>
    /// The clip played last.
    /// </summary>
    public string singleAudioName;

    public static GameAudioManager Instance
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

    public void PlaySingleAudio(string clipName)
    {
        singleAudioName = clipName;
        GetComponent<AudioSource>().Play();
    }
}
