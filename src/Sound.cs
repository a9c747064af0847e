/*
 * Plays music, ambient loops and one-shot effects. Clips are looked up by type in the inspector
 * array through getClip, which returns the first matching entry or null. Awake creates a fresh
 * GameObject holding two AudioSources, one for music and one for ambient and 2D effects. Music
 * plays at 0.1 and ambient at 0.7 of the stored master volume. Start only begins playback when a
 * game is running.
 */
using UnityEngine;
using System;

public class Sound : Singleton<Sound>
{
    public SoundClip[] clips;

    AudioSource music, ambient;
    GameObject audioController;

    public AudioClip bradenexMusic, rentevanMusic;

    void Awake()
    {
        audioController = new GameObject();
        music = audioController.AddComponent<AudioSource>();
        ambient = audioController.AddComponent<AudioSource>();
    }

    void Start()
    {
        if (Helpers.CurrentlyInGame)
        {
            // Music is required in game: its entry and first clip are read without a null check,
            // unlike ambient.
            music.clip = getClip(SoundClips.Music).clips[0];
            music.Play();
            music.volume = 0.1f * Options.masterVolume;
            if (getClip(SoundClips.Ambient) != null)
            {
                ambient.clip = getClip(SoundClips.Ambient).clips[0];
                ambient.Play();
                ambient.volume = 0.7f * Options.masterVolume;
            }
        }
    }

    public void playMusic()
    {
        // The menu music is picked by edition. Any edition other than BRADENEX gets the RENTEVAN
        // track.
        music.clip = Config.version == Version.BRADENEX ? bradenexMusic : rentevanMusic;
        music.Play();
        music.volume = 0.1f * Options.masterVolume;
    }

    public void SetMasterVolume(float volume)
    {
        // The volume argument is ignored; both sources are set from the stored master volume, at
        // the shares that Start gives them.
        ambient.volume = 0.7f * Options.masterVolume;
        music.volume = 0.1f * Options.masterVolume;
    }

    public void playClip(SoundClips type, float volume = 1.0f)
    {
        // Without a position, the sound plays at the main camera, so it is heard as if centred.
        playClip(Camera.main.transform.position, type, volume);
    }

    public void playClip(Vector3 position, SoundClips type, float volume = 1.0f)
    {
        SoundClip clip = getClip(type);
        if (clip != null && clip.clips != null && clip.clips.Length > 0)//not all generic sounds have a clip yet
        {
            // Goal, Miss and Goal_Secondary go through the ambient source as 2D one-shots, so they
            // are not panned. Every other type plays as a positional clip. Both paths pick a
            // random clip from the entry.
            if (type == SoundClips.Goal || type == SoundClips.Miss || type == SoundClips.Goal_Secondary)//2D sound effects to avoid panning
            {
                ambient.PlayOneShot(clip.clips[UnityEngine.Random.Range(0, clip.clips.Length)], volume * Options.masterVolume);
            }
            else
            {
                // While the engine is paused, the time scale is set to 1 for the call and then set
                // back to 0.
                if (Engine.paused)
                {
                    Time.timeScale = 1;
                }
                AudioSource.PlayClipAtPoint(clip.clips[UnityEngine.Random.Range(0, clip.clips.Length)], position, volume * Options.masterVolume);
                if (Engine.paused)
                {
                    Time.timeScale = 0;
                }
            }
        }
    }

    public void playThud(int val, float volume)
    {
        playThud(Camera.main.transform.position, val, volume);
    }

    public void playThud(Vector3 position, int val, float volume)
    {
        SoundClip clip = getClip(SoundClips.Thud);
        // A thud picks its clip directly by the index val, with no random choice and no null
        // check.
        AudioSource.PlayClipAtPoint(clip.clips[val], position, volume * Options.masterVolume);
    }
    SoundClip getClip(SoundClips type)
    {
        foreach (SoundClip sc in clips)
        {
            if (sc.type == type)
            {
                return sc;
            }
        }

        return null;
    }
}

[Serializable]
public class SoundClip
{
    public SoundClips type;
    public AudioClip[] clips;
}
