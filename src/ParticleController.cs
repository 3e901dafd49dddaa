/*
 * Plays the main menu's effect systems on request through a single instance found in the scene.
 */
using UnityEngine;

/// <summary>
/// The main menu's effects: unlocks, gold and exp.
/// </summary>
public class ParticleController : MonoBehaviour
{
    private static ParticleController instance;

    public ParticleSystem unlockFx;
    public ParticleSystem unlockAssetsFx;
    public ParticleSystem goldFx;
    public ParticleSystem expFx;

    public static ParticleController Instance
    {
        get
        {
            // Unity's bool check treats a destroyed instance as missing, so the scene is searched
            // again.
            if (!instance)
                instance = FindObjectOfType<ParticleController>();
            return instance;
        }
    }

    public void PlayUnlockfx()
    {
        // Each Play method starts the system assigned to its field in the inspector.
        unlockFx.Play();
    }

    public void PlayUnlockAssetsfx()
    {
        unlockAssetsFx.Play();
    }

    public void PlayGoldFx()
    {
        goldFx.Play();
    }

    public void PlayExpFx()
    {
        expFx.Play();
    }
}
