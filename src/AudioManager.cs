/*
 * Keeps a single persistent audio manager that indexes clips by lowercase name, restores music and
 * effect volumes from PlayerPrefs, and plays one-shot effects. Awake settles which instance
 * survives. Start then builds the clip lookup and pushes the saved volumes onto the sources, so
 * Play and the setters rely on Start having run. Every effect source shares one effect volume. The
 * music source has its own volume.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField] private AudioClip[] audioClips;
    [HideInInspector]
    public static float musicVolumeDefault = 0.4f;

    public Dictionary<string, AudioClip> dicClips = new Dictionary<string, AudioClip>();

    //Sound
    [HideInInspector]
    public float musicVolume = 0.7f;
    [HideInInspector]
    public float effectVolume = 1.0f;
    public List<AudioSource> audioSources;
    public AudioSource musicSource;

    [SerializeField]
    void Awake()
    {
        // The first instance survives scene loads, and any later duplicate destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }
    // Use this for initialization
    void Start()
    {
        musicVolume = musicVolumeDefault;
        foreach (AudioClip clip in audioClips)
        {
            // Keys are lowercased so lookups ignore case, and Dictionary.Add throws if two clips
            // share a name that differs only by case.
            dicClips.Add(clip.name.ToLower(), clip);
        }

        // Stored values override the defaults, and the defaults are used only when no key has been
        // saved yet.
        musicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", musicVolume);
        effectVolume = PlayerPrefs.GetFloat("EFFECT_VOLUME", effectVolume);

        foreach (var item in audioSources)
        {
            item.volume = effectVolume;
        }

        musicSource.volume = musicVolume;
    }

    public float GetMusicVolume()
    {
        return musicVolume;
    }
    public float GetEffectVolume()
    {
        return effectVolume;
    }

    public void SetMusicVolume(float value)
    {
        musicVolume = value;
        musicSource.volume = musicVolume;
        PlayerPrefs.SetFloat("MUSIC_VOLUME", musicVolume);
    }
    public void SetEffectVolume(float value)
    {
        effectVolume = value;

        foreach (var item in audioSources)
        {
            item.volume = effectVolume;
        }
        PlayerPrefs.SetFloat("EFFECT_VOLUME", effectVolume);
    }

    public void Play(AudioSource source, string name)
    {
        if (source != null)
        {
            // The name is lowercased to match the keys, and an unknown name throws
            // KeyNotFoundException.
            source.PlayOneShot(dicClips[name.ToLower()]);
        }
    }

    public void Play(string name)
    {
        // Always plays on the first source in the list.
        audioSources[0].PlayOneShot(dicClips[name.ToLower()]);
    }
}
