/*
 * Music and effects player that persists across scenes; the first instance survives scene loads
 * and any extra copy destroys itself. Start plays the first entry of sounds and records that
 * volume as the fade-in target. PrePlay fades the music out at 0.2 per second, switches to the
 * named clip, then fades back in at 0.05 per second. PlayEffect plays a named clip once on
 * SFXSource.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
}

public class M_Audio : MonoBehaviour
{
    public Sound[] sounds;
    public static M_Audio Instance;

    public AudioSource BGMSource, SFXSource;
    public Animator anim;

    #region LOCAL VARIABLE
    float _maxVol, _vol;
    #endregion

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        // The persistent instance is counted too, so a copy loaded with a later scene finds two
        // and removes itself.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    void Start()
    {
        Play(sounds[0].name);
        // Recorded after the first Play; it is the volume that UpVolume fades back up to.
        _maxVol = BGMSource.volume;
    }

    [ContextMenu("Test")]
    void test()
    {
        PrePlay("Level1_BGM");
    }

    public void PrePlay(string _next)
    {
        _vol = BGMSource.volume;
        StartCoroutine(DownVolume(_next));
    }

    IEnumerator DownVolume(string _next)
    {
        while (enabled)
        {
            // From a volume of 1, the fade-out takes about 5 seconds and the fade-in about 20.
            if (_vol > 0)
            {
                _vol -= Time.deltaTime * 0.2f;
            }
            else
            {
                // StopAllCoroutines ends this loop as well. UpVolume runs up to its first yield
                // before control comes back here.
                StopAllCoroutines();
                StartCoroutine(UpVolume(_next));
            }

            BGMSource.volume = _vol;
            yield return null;
        }
    }

    IEnumerator UpVolume(string _next)
    {
        Play(_next);
        while (enabled)
        {
            if (_vol <= _maxVol)
            {
                _vol += Time.deltaTime * 0.05f;
            }
            else
            {
                // Removes the overshoot from the last step and ends the fade.
                _vol = _maxVol;
                StopAllCoroutines();
            }

            BGMSource.volume = _vol;
            yield return null;
        }
    }

    private void Play(string _name)
    {
        // The name must match an entry, because Array.Find returns null when nothing matches.
        Sound sound = System.Array.Find(sounds, sounds => sounds.name == _name);

        BGMSource.clip = sound.clip;
        BGMSource.Play();
    }
    private void ChangeScene(string _scene)
    {
        SceneManager.LoadScene(_scene);
    }

    #region ANIMATION TRIGGER
    public void TriggerLoading(string _trig)
    {
        anim.SetTrigger(_trig);
    }
    #endregion

    public void PlayEffect(string _name)
    {
        Sound sound = System.Array.Find(sounds, sounds => sounds.name == _name);

        SFXSource.clip = sound.clip;
        SFXSource.Play();
    }
}
