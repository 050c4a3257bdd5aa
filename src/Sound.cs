using UnityEngine;

/// <summary>
/// The kept object with the AudioListener: the sound switch, and the stage's ambience played on its
/// AudioSource.
/// </summary>
public class Sound : MonoBehaviour
{
    public static bool isON = true;

    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    /// <summary>
    /// Loops the ambience of the stage's Computations (Resources/Sounds/Campagne or Ville) when the
    /// sound is on.
    /// </summary>
    public static void StartPlaying()
    {
        Sound sound = FindObjectOfType<Sound>();
        Computations computations = FindObjectOfType<Computations>();
        if (!isON || sound == null || computations == null)
            return;

        AudioSource source = sound.GetComponent<AudioSource>();
        source.clip = Resources.Load("Sounds/" + computations.ambiance) as AudioClip;
        source.loop = true;
        source.Play();
    }

    public static void StopPlaying()
    {
        Sound sound = FindObjectOfType<Sound>();
        if (sound != null)
            sound.GetComponent<AudioSource>().Stop();
    }
}
