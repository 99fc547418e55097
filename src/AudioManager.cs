/*
 * Plays sound effects and background music behind an on/off setting that is stored through User
 * and mirrored into DoozyUI's Soundy master volume. Music fades in when the player starts moving
 * and fades out, then pauses, when the player stops. This is driven by the game's player-movement
 * event, which is subscribed only while the component is enabled. One DOTween tweener is shared by
 * both fades, and each new fade kills the previous one. While sound is off, the effect and music
 * methods return immediately.
 */
using DG.Tweening;
using DoozyUI;
using UnityEngine;

public class AudioManager : MonoBehaviour {
    #region private variables
    /// <summary>
    /// Singleton reference; unlike AdController this object is not marked to persist across scene
    /// loads.
    /// </summary>
    public static AudioManager Instance;

    /// <summary>
    /// True when the stored "AudioOnOff" value is 1. The default of 1 means sound starts enabled on
    /// first run.
    /// </summary>
    public bool isSoundEnabled;

    [SerializeField]
    private AudioClip Audio_Success, Audio_Failure;

    [SerializeField]
    private AudioClip Audio_Music, Audio_FastMusic;
    public AudioSource AudioSource, AudioSourceMusic;
    /// <summary>
    /// The fade currently running on the music source, or null before the first fade.
    /// </summary>
    Tweener tweener;

    /// <summary>
    /// DOFade treats this as a duration, so 2 means a two-second fade. _MusicUpOrDown treats it as
    /// a rate instead: at 2, a fade up from 0 passes 0.9 after about 0.45 s.
    /// </summary>
    public float VolumeUpDownSpeed = 2f;

    #endregion

    #region Awake
    private void Awake () {

        if (Instance == null) {
            Instance = this;
        }
        if (Instance != this) {
            Destroy (this.gameObject);
        }
        isSoundEnabled = User.GetData<int> ("AudioOnOff", 1) == 1;

        if (isSoundEnabled) {
            UIManager.Soundy.masterVolume = 1;
        } else {
            UIManager.Soundy.masterVolume = 0;
        }

        // Falls back to an AudioSource on the same GameObject when none was assigned in the
        // inspector.
        if (!AudioSource)
            AudioSource = this.gameObject.GetComponent<AudioSource> ();
    }
    #endregion

    #region Mainplayer
    public void PlaySuccess () {
        PlaySfx (Audio_Success);
    }
    public void PlayFailure () {
        PlaySfx (Audio_Failure);
    }
    /// <summary>
    /// Assigns the default clip only when none is set, so a clip placed on the source beforehand is
    /// kept. Volume drops to 0 before the fade-in, so every start ramps up from silence.
    /// </summary>
    public void PlayMusic () {
        if (!isSoundEnabled) {
            return;
        }

        if (AudioSourceMusic.clip == null) {
            AudioSourceMusic.clip = Audio_Music;
        }
        AudioSourceMusic.volume = 0;
        tweener?.Kill ();
        if (!AudioSourceMusic.isPlaying) {
            AudioSourceMusic.Play ();
        } else {
            AudioSourceMusic.UnPause ();
        }
        tweener = AudioSourceMusic.DOFade (1, VolumeUpDownSpeed);

    }

    /// <summary>
    /// Killing the running fade first stops it from fighting this fade-out. A killed fade-out never
    /// reaches OnComplete, so a PlayMusic that interrupts it is not followed by a late Pause.
    /// </summary>
    public void StopMusic () {
        if (!isSoundEnabled) {
            return;
        }
        if (AudioSourceMusic.isPlaying) {
            AudioSourceMusic.UnPause ();
        }
        tweener?.Kill ();
        tweener = AudioSourceMusic.DOFade (0, VolumeUpDownSpeed).OnComplete (AudioSourceMusic.Pause);
    }
    /// <summary>
    /// A frame-by-frame fade. Going up, it stops once the volume passes 0.9 and snaps to 1. Going
    /// down, it stops at or below 0, then sets 0 and pauses.
    /// </summary>
    System.Collections.IEnumerator _MusicUpOrDown (bool isUp) {
        float volume = AudioSourceMusic.volume;
        if (isUp) {
            while (volume < 0.9) {
                yield return new WaitForEndOfFrame ();
                volume += Time.deltaTime * VolumeUpDownSpeed;
                AudioSourceMusic.volume = volume;
            }
            AudioSourceMusic.volume = 1;

        } else {
            while (volume > 0) {
                yield return new WaitForEndOfFrame ();
                volume -= Time.deltaTime * VolumeUpDownSpeed;

                AudioSourceMusic.volume = volume;
            }
            AudioSourceMusic.volume = 0;
            AudioSourceMusic.Pause ();
        }

    }
    #endregion

    #region MonoBeh
    void PlaySfx (AudioClip clip) {
        if (!isSoundEnabled)
            return;
        if (clip) {
            AudioSource.PlayOneShot (clip);
        }

    }

    public void ChangePitch (AudioSource audioSource, float maxSpeed, float currentSpeed) {
        // Pitch follows the speed ratio clamped to [0.25, 1]. For example, 5 of 10 gives 0.5,
        // while 1 of 10 gives 0.1, which is raised to 0.25.
        audioSource.pitch = Mathf.Clamp (currentSpeed / maxSpeed, 0.25f, 1);
    }

    /// <summary>
    /// Persists the new state and mutes the music source without stopping it, so playback continues
    /// silently. The flag flips only after both branches run, and the new state is returned.
    /// </summary>
    public bool ToggleAudio () {
        if (isSoundEnabled) {
            User.SetData<int> ("AudioOnOff", 0);
            AudioSourceMusic.mute = true;
            UIManager.Soundy.masterVolume = 0;
        } else {
            User.SetData<int> ("AudioOnOff", 1);
            AudioSourceMusic.mute = false;
            UIManager.Soundy.masterVolume = 1;
        }
        isSoundEnabled = !isSoundEnabled;
        return isSoundEnabled;
    }

    void On_Event_PlayerMovement (bool isMoving) {
        if (isMoving) {
            PlayMusic ();
        } else {
            StopMusic ();
        }
    }
    #endregion
    #region Register
    private void OnEnable () {
        GameManager_EventMaster.Event_PlayerMovement += On_Event_PlayerMovement;
    }

    private void OnDisable () {
        GameManager_EventMaster.Event_PlayerMovement -= On_Event_PlayerMovement;
    }
    #endregion
}
