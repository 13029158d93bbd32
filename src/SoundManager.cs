/*
 * Persistent singleton that holds named effect clips and three AudioSources used in turn, so up to
 * three effects can play at once. The volume is saved in PlayerPrefs under the key SE and applied
 * to every source, and Mute sets all three.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : AutoCreateSingletonMonoBehaviour<SoundManager>
{
    public AudioClip Divide;
	public AudioClip PerfectDivide;
	public AudioClip Collision;
	public AudioClip Mixer;
	public AudioClip Glass;

    AudioSource[] SE;

    public int seIndex = 0;

    /// <summary>
    /// Returns the sources in the order 0, 1, 2, 0 and so on, so a fourth overlapping effect takes
    /// over the oldest source.
    /// </summary>
    public AudioSource FetchSE()
    {
        var selected = SE[seIndex];
        seIndex++;
        if (seIndex >= SE.Length)
        {
            seIndex = 0;
        }
        return selected;
    }

    #region Properties

    public float SEVolume
    {
        get { return PlayerPrefs.GetFloat("SE", 1.0f); }
        set
        {
            PlayerPrefs.SetFloat("SE", value);
            foreach (var audio in SE)
            {
                audio.volume = value;
            }
        }
    }

    public bool Mute
    {
        get
        {
            // Reports only the first source's state, which matches the others when they are set
            // through this property.
            return SE[0].mute;
        }
        set
        {
            foreach (var audio in SE)
            {
                audio.mute = value;
            }
        }
    }

    #endregion

    /// <summary>
    /// Builds the pool from the required AudioSource plus two added ones, then applies the saved
    /// volume to each.
    /// </summary>
    void Awake()
    {
        CheckInstance();
        DontDestroyOnLoad(this.gameObject);

        SE = new AudioSource[3];
        SE[0] = GetComponent<AudioSource>();
        SE[1] = gameObject.AddComponent<AudioSource>();
        SE[2] = gameObject.AddComponent<AudioSource>();

        foreach (var audio in SE)
        {
            audio.volume = SEVolume;
        }
    }
}
