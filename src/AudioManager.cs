using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Static so the static PauseMusic and ResumeMusic can reach it; whichever instance runs Start
    /// last sets it.
    /// </summary>
    static AudioSource _audioSource;
    // Start is called before the first frame update
    void Start()
    {
        _audioSource =GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public static void PauseMusic()
    {
        // This is false before any Start has run or after the source is destroyed, so the call
        // then does nothing.
        if(_audioSource)
        {
            _audioSource.Pause();
            Debug.Log("暂停音乐");
        }
    }
    public static void ResumeMusic()
    {
        if(_audioSource)
        {
            Debug.Log("恢复音乐");
            _audioSource.Play();
        }
    }
}
