/*
 * Singleton kept across scene loads that plays clips from Resources under "Sounds/". It plays
 * nothing when sound is off or when the clip or the source is missing.
 */
using UnityEngine;

public class PlaySound : GlobalSingleton<PlaySound>
{
    [SerializeField]
    private AudioSource _audio;

    private AudioClip _clip = null;

    private void Awake()
    {
        DontDestroyOnLoad(this);
    }

    public void Play(string path)
    {
        if (Sound.isON == false)
            return;

        _clip = Resources.Load("Sounds/" + path) as AudioClip;

        if (_clip != null)
            if(_audio != null)
                _audio.PlayOneShot(_clip);
    }
}
