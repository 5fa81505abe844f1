/*
 * Every frame copies the LevelManager effects-muted setting from the main camera onto this
 * object's audio source.
 */
using UnityEngine;

public class MuteEffects : MonoBehaviour
{
    private LevelManager _lm;
    
    private void Start()
    {
        _lm = Camera.main.GetComponent<LevelManager>();
    }

    private void Update()
    {
        var audio = GetComponent<AudioSource>();
        audio.mute = _lm.Lf.EffectsMuted;
    }
}
