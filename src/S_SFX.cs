/*
 * Plays the game's sound effects from two shared sources. The 3D source is moved to the event
 * position before PlayOneShot, and the 2D source plays sounds without a position. Two mixer
 * snapshots switch the mix between inside the ship and open space.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;

public class S_SFX : MonoBehaviour
{

    public AudioSource generalAudioSource3D;
    public AudioSource generalAudioSource2D;
    public AudioClip clip_leverPulled;
    public AudioClip clip_bonkSound;
    public AudioClip clip_AsteroidDestroyed;
    public AudioClip clip_UIClick;
    public AudioClip clip_SFXGoalCompleted;
    public AudioClip clip_MetalScrapsCollected;
    public AudioClip clip_BatHitsMetal;

    
    public AudioMixer audioMixer;
    public AudioMixerSnapshot insideShipSnapshot;
    public AudioMixerSnapshot outSpaceSnapshot;
    public void GoOutSpace()
    {
        // Blends to the space snapshot over 1 second; ReturnToShip does the reverse.
        outSpaceSnapshot.TransitionTo(1f);
    }
    public void ReturnToShip()
    {
        insideShipSnapshot.TransitionTo(1f);
    }
    void Start()
    {

    }

    void Update()
    {
    }

    public void GoalCompleted()
    {
        generalAudioSource2D.PlayOneShot(clip_SFXGoalCompleted);
    } 

    public void SFX_DebrisCollected()
    {
        generalAudioSource3D.transform.position = S_GeneralControl.instance.s_firstPersonController.transform.position;
        generalAudioSource2D.PlayOneShot(clip_MetalScrapsCollected);
    }
    public void UI_Click()
    {
        generalAudioSource2D.PlayOneShot(clip_UIClick);
    }

    public void PlayerHitsMetalInPosition(Vector3 position)
    {
        // All positioned effects share this one source, so moving it for a new effect also moves
        // any clip from it that is still playing.
        generalAudioSource3D.transform.position = position;
        generalAudioSource3D.PlayOneShot(clip_BatHitsMetal);
    }

    public void PlayerHitsVoidmiteInPosition(Vector3 position)
    {
        generalAudioSource3D.transform.position = position;
        generalAudioSource3D.PlayOneShot(clip_bonkSound);
    }

    public void LeverActionedInPosition(Vector3 position)
    {
        generalAudioSource3D.transform.position = position;
        generalAudioSource3D.PlayOneShot(clip_leverPulled);
    }

    public void AsteroidDestroyedInPosition(Vector3 position)
    {
        generalAudioSource3D.transform.position = position;
        generalAudioSource3D.PlayOneShot(clip_AsteroidDestroyed);
    }
}
