/*
 * Central audio player: a singleton with one music source and three effect sources. Each method
 * loads a clip onto one of them and plays or stops it, and ToggleSound mutes all four together.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource musicSource;
    public AudioSource soundsSource;
    public AudioSource soundsSource2;
    public AudioSource soundsSource3;
    public static AudioManager Instance;
    public float highVolume;
    public float lowVolume = -80f;
    private void Awake()
    {
        // The first instance becomes the shared Instance; any later copy destroys its own game
        // object so that only one stays reachable.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void Play(AudioClip clip)
    {
        soundsSource.clip = clip;
        soundsSource.Play();
    }
    public void PlayAmbience(AudioClip clip)
    {
        soundsSource3.clip = clip;
        soundsSource3.Play();
    }
    public void PlayAnother(AudioClip clip)
    {
        soundsSource2.clip = clip;
        soundsSource2.Play();
    }
    public void PlayAnotherOnce(AudioClip clip)
    {
        soundsSource2.clip = clip;
        // PlayOneShot plays the clip over whatever the source is already playing, so rapid clicks
        // overlap rather than cut each other off.
        soundsSource2.PlayOneShot(clip);
    }
    public void Stop(AudioClip clip)
    {
        soundsSource.clip = clip;
        soundsSource.Stop();
    }

    public void PlayMusic(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void ToggleSound(bool isOn)
    {
        // Mute is the inverse of isOn, so passing false silences every source without stopping
        // playback.
        soundsSource.mute = !isOn;
        soundsSource2.mute = !isOn;
        soundsSource3.mute = !isOn;
        musicSource.mute = !isOn;
    }

    public void StopPlayAmbience(AudioClip instanceAmbience)
    {
        soundsSource3.Stop();
    }

}
