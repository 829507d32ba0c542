/*
 * Plays named music and sound clips through pools of AudioSource components added to its own
 * GameObject. Awake makes the first instance the shared one, creates three sound sources and two
 * music sources, and indexes the inspector clips by name. PlaySound and PlayMusic pick a free
 * source from the matching pool, or grow the pool when every source is busy, and look the clip up
 * by name. PlayBuildTowerMusicLevel and PlayMusicLevel map level numbers to music names. The mute
 * flags are stored in PlayerPrefs through PlayerPrefsX, and setting either flag applies it to
 * every source in its pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
    public static SoundManager instance;

    public AudioClip[] musics;
    public AudioClip[] sounds;

    /// <summary>
    /// The pools only grow: PlaySound and PlayMusic add a source whenever every existing one is
    /// playing, and nothing here removes sources.
    /// </summary>
    List<AudioSource> soundSourcePool;
    List<AudioSource> musicSourcePool;

    /// <summary>
    /// Keyed by AudioClip.name, so two clips with the same name in one array make Dictionary.Add
    /// throw in Awake.
    /// </summary>
    Dictionary<string, AudioClip> musicDictionary;
    Dictionary<string, AudioClip> soundDictionary;

    #region Options

    public bool MusicMuted 
    {
        get 
        {
            // The bool stored under this key means muted; it is not a volume level.
            return PlayerPrefsX.GetBool("MusicVolumen");
        }
        set 
        {
            PlayerPrefsX.SetBool("MusicVolumen", value);
            // Setting the property both saves the flag and applies it at once to the pooled
            // sources.
            UpdateMusicVolumen(value);
        }
    }
    public bool SoundMuted 
    {
        get 
        {
            return PlayerPrefsX.GetBool("SoundVolumen");
        }
        set 
        {
            PlayerPrefsX.SetBool("SoundVolumen", value);
            UpdateSoundVolumen(value); 
        }
    }

    void UpdateSoundVolumen(bool val)
    {
        foreach(AudioSource source in soundSourcePool)
        {
            source.mute = val;
            // Muting stops every sound source; unmuting only clears mute and does not restart
            // them.
            if(val)
            {
                source.Stop();
            }
        }
    }

    void UpdateMusicVolumen(bool val)
    {
        foreach(AudioSource source in musicSourcePool)
        {
            source.mute = val;
            // Unlike sounds, unmuting music calls Play on every music source, which plays its
            // current clip again.
            if(val)
            {
                source.Stop();
            }
            else
            {
                source.Play();
            }
        }
    }

    #endregion

    void Awake()
    {
        // The first SoundManager becomes instance; any later one destroys its GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        soundSourcePool = new List<AudioSource>();
        musicSourcePool = new List<AudioSource>();

        musicDictionary = new Dictionary<string, AudioClip>();
        soundDictionary = new Dictionary<string, AudioClip>();

        for (int i = 0; i < 3; i++) //Make some sources avaliable for the sounds.
        {
            AudioSource source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            soundSourcePool.Add(source);
            // Mute reads the saved flag, so the player's choice survives a restart. playOnAwake is
            // off so the sources stay silent until asked.
            source.mute = SoundMuted;
            source.playOnAwake = false;
        }

        for (int i = 0; i < 2; i++) //Make some sources avaliable for the music.
        {
            AudioSource source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
            musicSourcePool.Add(source);
            source.mute = MusicMuted;
            source.playOnAwake = false;
        }

        foreach (AudioClip musicClip in musics)
        {
            musicDictionary.Add(musicClip.name, musicClip);
        }
        foreach (AudioClip soundClip in sounds)
        {
            soundDictionary.Add(soundClip.name, soundClip);
        }
    }

    public void PlaySound(string soundName)
    {
        // Takes the first idle source: with three sources and only the first busy, index 1 is
        // used.
        for (int i = 0; i < soundSourcePool.Count; i++)
        {
            if (!soundSourcePool[i].isPlaying)
            {
                soundSourcePool[i].clip = GetSoundAudioClip(soundName);
                soundSourcePool[i].Play();

                // When sound is muted the clip is started and stopped at once, which leaves the
                // source idle for the next call.
                if (SoundMuted)
                {
                    soundSourcePool[i].Stop();
                }

                return;
            }
        }

        // When every source is busy, a new source is added, given the current mute state and
        // played; this makes a fourth, fifth and so on.
        AudioSource source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        soundSourcePool.Add(source);
        source.mute = SoundMuted;
        soundSourcePool[soundSourcePool.Count - 1].clip = GetSoundAudioClip(soundName);
        soundSourcePool[soundSourcePool.Count - 1].Play();
    }

    public void PlayMusic(string musicName, bool loopMusic = false, bool overrideMusic = false)
    {
        for (int i = 0; i < musicSourcePool.Count; i++)
        {
            // With overrideMusic true the test passes at i = 0, so the first music source is
            // reused and its track is replaced. With false, the first idle source is picked.
            if (!musicSourcePool[i].isPlaying || overrideMusic)
            {
                musicSourcePool[i].clip = GetMusicAudioClip(musicName);
                musicSourcePool[i].Play();
                musicSourcePool[i].loop = loopMusic;

                if (MusicMuted)
                {
                    musicSourcePool[i].Stop();
                }

                return;
            }
        }

        AudioSource source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
        musicSourcePool.Add(source);
        source.mute = MusicMuted;
        musicSourcePool[musicSourcePool.Count - 1].clip = GetMusicAudioClip(musicName);
        musicSourcePool[musicSourcePool.Count - 1].Play();
        musicSourcePool[musicSourcePool.Count - 1].loop = loopMusic;
    }

    /// <summary>
    /// If the name is not in the dictionary, TryGetValue sets clip to null, so null is returned.
    /// </summary>
    AudioClip GetMusicAudioClip(string clipName)
    {
        AudioClip clip = new AudioClip();
        musicDictionary.TryGetValue(clipName, out clip);

        return clip;
    }

    /// <summary>
    /// Same lookup for sounds; an unknown name also gives null.
    /// </summary>
    AudioClip GetSoundAudioClip(string clipName)
    {
        AudioClip clip = new AudioClip();
        soundDictionary.TryGetValue(clipName, out clip);

        return clip;
    }

    public void PlayBuildTowerMusicLevel(int levelLoaded)
    {
        // Levels 1 to 5 get "Building Towers 1"; level 6 and above, for example level 7, get
        // "Building Towers 2".
        if (levelLoaded < 6)
        {
            PlayMusic("Building Towers 1", true, true);
        }
        else
        {
            PlayMusic("Building Towers 2", true, true);
        }
    }

    public void PlayMusicLevel(int island, int levelLoaded)
    {
        // Each island maps pairs of levels to tracks: on island 1, levels 3 and 4 play "Gameplay
        // 2", and on island 2 the same levels play "Gameplay 7". Levels outside 1 to 10, or
        // islands other than 1 and 2, start no music.
        switch (island)
        {
            case 1:
                if (levelLoaded == 1 || levelLoaded == 2)
                {
                    PlayMusic("Gameplay 1", true, true);
                }
                else if (levelLoaded == 3 || levelLoaded == 4)
                {
                    PlayMusic("Gameplay 2", true, true);
                }
                else if (levelLoaded == 5 || levelLoaded == 6)
                {
                    PlayMusic("Gameplay 3", true, true);
                }
                else if (levelLoaded == 7 || levelLoaded == 8)
                {
                    PlayMusic("Gameplay 4", true, true);
                }
                else if (levelLoaded == 9 || levelLoaded == 10)
                {
                    PlayMusic("Gameplay 5", true, true);
                }
                break;
            case 2:
                if (levelLoaded == 1 || levelLoaded == 2)
                {
                    PlayMusic("Gameplay 6", true, true);
                }
                else if (levelLoaded == 3 || levelLoaded == 4)
                {
                    PlayMusic("Gameplay 7", true, true);
                }
                else if (levelLoaded == 5 || levelLoaded == 6)
                {
                    PlayMusic("Gameplay 8", true, true);
                }
                else if (levelLoaded == 7 || levelLoaded == 8)
                {
                    PlayMusic("Gameplay 9", true, true);
                }
                else if (levelLoaded == 9 || levelLoaded == 10)
                {
                    PlayMusic("Gameplay 10", true, true);
                }
                break;
        }
    }
}
