/*
 * Routes the game's audio through one shared SFXManager, with two helper components that feed it.
 * SetFootstepType sets the footstep surface of any Actor that walks into its trigger.
 * SetSceneAmbience starts a scene's ambience loop through the shared instance. SFXManager gathers
 * pools of AudioSources from the children of two holder transforms, and each play call takes the
 * first source that is idle. It keeps four volume levels in the mixer's units, clamps them to the
 * range minVolume to maxVolume, pushes them to the AudioMixer's exposed parameters and saves them
 * in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SetFootstepType : MonoBehaviour
{
    public Footstep step;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders whose object carries an Actor are changed, and the surface stays set
        // until another trigger of this kind overwrites it.
        if(collision.GetComponent<Actor>())
        {
            collision.GetComponent<Actor>().stepType = step;
        }
    }
}
public class SetSceneAmbience : MonoBehaviour
{
    [SerializeField]
    AudioClip ambience;

    void Start()
    {
        // This needs an SFXManager whose Awake has already assigned the shared instance; otherwise
        // the call throws on a null reference.
        SFXManager.instance.PlayMainAmbience(ambience);
    }
}
public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// This is the shared instance that other components reach without holding a reference.
    /// </summary>
    public static SFXManager instance;
    [SerializeField]
    Transform sfxHolder;
    [SerializeField]
    Transform footstepHolder;
    [SerializeField]
    List<AudioSource> sfxSources;
    [SerializeField]
    List<AudioSource> footStepSources;
    [SerializeField]
    public AudioSource mainAmbience;
    [SerializeField]
    List<AudioSource> ambienceSources;
    [SerializeField]
    public AudioSource mainMusic;
    [SerializeField]
    List<AudioSource> musicSources;

    /// <summary>
    /// The four volumes are mixer values bounded by minVolume (-80) and maxVolume (0), so the
    /// positive defaults below are clamped to 0 on the first CheckMaxMin when nothing has been
    /// saved.
    /// </summary>
    public float maxVolume = 0;
    public float sfxVolume = 0.3f;
    public float ambienceVolume = 0.5f;
    public float musicVolume = 0.5f;
    public float masterVolume = 0.75f;
    public float minVolume = -80;
    float minPitch = 0.75f;
    float maxPitch = 1.25f;

    [SerializeField]
    public AudioMixer masterMixer;

    [Header("Steps")]
    public AudioClip[] grassSteps;
    public AudioClip[] woodSteps;
    void Awake()
    {
        // The first manager to wake becomes the shared one, and a later duplicate destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);

        // The pools are rebuilt from the holders' children, replacing whatever the serialized
        // lists held, so each child is expected to carry an AudioSource.
        sfxSources = new List<AudioSource>();
        for (int i = 0; i < sfxHolder.childCount; i++)
        {
            sfxSources.Add(sfxHolder.GetChild(i).GetComponent<AudioSource>());
        }
        footStepSources = new List<AudioSource>();
        for (int i = 0; i < footstepHolder.childCount; i++)
        {
            footStepSources.Add(footstepHolder.GetChild(i).GetComponent<AudioSource>());
        }
    }
    public void ChangeMasterPitch(float pitch)
    {
        masterMixer.SetFloat("masterPitch", pitch);
    }
    void Start()
    {
        LoadVolumeLevels();
    }
    public void LoadVolumeLevels()
    {
        // When a key has not been saved yet, GetFloat returns the current field value.
        masterVolume = PlayerPrefs.GetFloat("masterVol", masterVolume);
        musicVolume = PlayerPrefs.GetFloat("musicVol", musicVolume);
        ambienceVolume = PlayerPrefs.GetFloat("ambienceVol", ambienceVolume);
        sfxVolume = PlayerPrefs.GetFloat("sfxVol", sfxVolume);
        CheckMaxMin();
    }
    public void UpdateSFXVolume(float vol)
    {
        // The argument is a step, not a new level: -20 plus 5 gives -15. Starting from 0, a step
        // of 5 gives 5, which is written to the mixer and then clamped back to 0 by CheckMaxMin.
        sfxVolume += vol;
        masterMixer.SetFloat("sfxVol", sfxVolume);
        CheckMaxMin();
    }
    public void UpdateAmbienceVolume(float vol)
    {
        ambienceVolume += vol;
        masterMixer.SetFloat("ambienceVol", ambienceVolume);
        CheckMaxMin();
    }
    public void UpdateMusicVolume(float vol)
    {
        musicVolume += vol;
        masterMixer.SetFloat("musicVol", musicVolume);
        CheckMaxMin();
    }
    public void UpdateMasterVolume(float vol)
    {
        masterVolume += vol;
        masterMixer.SetFloat("masterVol", masterVolume);
        CheckMaxMin();
    }
    /// <summary>
    /// Each level is clamped first, then every level is written to the mixer and saved, so the
    /// mixer and PlayerPrefs always receive in-range values.
    /// </summary>
    public void CheckMaxMin()
    {
        //Max 0
        //Min -80
        if (masterVolume > maxVolume)
            masterVolume = maxVolume;
        if (masterVolume < minVolume)
            masterVolume = minVolume;

        if (musicVolume > maxVolume)
            musicVolume = maxVolume;
        if (musicVolume < minVolume)
            musicVolume = minVolume;

        if (ambienceVolume > maxVolume)
            ambienceVolume = maxVolume;
        if (ambienceVolume < minVolume)
            ambienceVolume = minVolume;

        if (sfxVolume > maxVolume)
            sfxVolume = maxVolume;
        if (sfxVolume < minVolume)
            sfxVolume = minVolume;

        masterMixer.SetFloat("masterVol", masterVolume);
        masterMixer.SetFloat("musicVol", musicVolume);
        masterMixer.SetFloat("ambienceVol", ambienceVolume);
        masterMixer.SetFloat("sfxVol", sfxVolume);

        PlayerPrefs.SetFloat("masterVol", masterVolume);
        PlayerPrefs.SetFloat("musicVol", musicVolume);
        PlayerPrefs.SetFloat("ambienceVol", ambienceVolume);
        PlayerPrefs.SetFloat("sfxVol", sfxVolume);
    }
    /// <summary>
    /// A random clip is picked from the matching array, which must not be empty; the integer
    /// Random.Range excludes its upper bound, so every index is reachable. Footstep values other
    /// than Grass and Wood play nothing.
    /// </summary>
    public void PlayFootstep(Footstep step,Transform point)
    {
        if (step == Footstep.Grass)
            PlayFootsteps(grassSteps[Random.Range(0, grassSteps.Length)], point);
        if (step == Footstep.Wood)
            PlayFootsteps(woodSteps[Random.Range(0, woodSteps.Length)], point);
    }
    public void PlaySFX(AudioClip clip)
    {
        // The first source that is not playing is used; if every source is busy, the clip is
        // silently dropped.
        for (int i = 0; i < sfxSources.Count; i++)
        {
            if (!sfxSources[i].isPlaying)
            {
                sfxSources[i].pitch = Random.Range(minPitch, maxPitch);
                // Unity treats lower numbers as higher priority, so these sounds rank below the
                // priority-3 overload.
                sfxSources[i].priority = 100;
                sfxSources[i].clip = clip;
                sfxSources[i].Play();
                return;
            }
        }
    }
    public void PlaySFX(AudioClip clip,Transform point)
    {
        for (int i = 0; i < sfxSources.Count; i++)
        {
            if (!sfxSources[i].isPlaying)
            {
                // Moving the source to the point lets positional audio place the sound there.
                sfxSources[i].transform.position = point.position;
                sfxSources[i].pitch = Random.Range(minPitch, maxPitch);
                sfxSources[i].priority = 100;
                sfxSources[i].clip = clip;
                sfxSources[i].Play();

                return;
            }
        }
    }
    /// <summary>
    /// The noPitch flag is never read; this overload plays at normal pitch and sets a priority
    /// of 3.
    /// </summary>
    public void PlaySFX(AudioClip clip, Transform point,bool noPitch)
    {
        for (int i = 0; i < sfxSources.Count; i++)
        {
            if (!sfxSources[i].isPlaying)
            {
                sfxSources[i].transform.position = point.position;
                sfxSources[i].pitch = 1;
                sfxSources[i].clip = clip;
                sfxSources[i].priority = 3;
                sfxSources[i].Play();

                return;
            }
        }
    }
    /// <summary>
    /// Footsteps have their own pool, so they never take sources from effects. Priority is not set
    /// here, so each source keeps its existing priority.
    /// </summary>
    public void PlayFootsteps(AudioClip clip, Transform point)
    {
        for (int i = 0; i < footStepSources.Count; i++)
        {
            if (!footStepSources[i].isPlaying)
            {
                footStepSources[i].transform.position = point.position;
                footStepSources[i].pitch = Random.Range(minPitch, maxPitch);
                footStepSources[i].clip = clip;
                footStepSources[i].Play();
                return;
            }
        }
    }
    public void PlayMainAmbience(AudioClip clip)
    {
        // The clip is replaced and restarted even when it is the one already playing.
        mainAmbience.clip = clip;
        mainAmbience.Play();
    }
    public void PlayMainMusic(AudioClip clip)
    {
        mainMusic.clip = clip;
        mainMusic.Play();
    }
    public void ChangeMainMusicVolume(float volume)
    {
        // This scales the source itself and is independent of the mixer's musicVol parameter.
        mainMusic.volume = volume;
    }
    public void StopMainAmbience()
    {
        mainAmbience.Stop();
    }
    public void StopMainMusic()
    {
        mainMusic.Stop();
    }
}
