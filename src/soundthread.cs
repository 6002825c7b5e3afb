/*
 * Plays one of eight numbered game sounds through a single assigned AudioSource when asked. Start
 * loads the seven clips from the Audio folder under Resources. A caller then sets purpose and
 * toPlay and calls playSound. When purpose is PLAY, playSound matches toPlay against the SOUND_
 * codes and plays that clip with PlayOneShot, so a new sound overlaps any that are still playing
 * instead of cutting them off.
 */
using UnityEngine;

public class soundthread : MonoBehaviour
{
    public AudioSource audio;

    public AudioClip anfobg;
    public AudioClip anfo;
    public AudioClip afostart;
    public AudioClip afoClip;
    public AudioClip doppler;
    public AudioClip stop;
    public AudioClip alcohol;

    /// <summary>
    /// Compared against PLAY (0), STOP (1) and VOLUME (2) in playSound; only PLAY leads to a clip
    /// being played.
    /// </summary>
    public int purpose;

    private int SOUND_ANFO = 1;
    private int SOUND_ANFOBG = 0;
    private int SOUND_AFOSTART = 2;
    private int SOUND_AFO = 3;
    private int SOUND_AFONITROUS = 4;
    private int SOUND_AFODOPPLER = 5;
    private int SOUND_AFOSTOP = 6;
    private int SOUND_ALCOHOL = 7;

    private int PLAY = 0;
    private int STOP = 1;
    private int VOLUME = 2;

    private float idleRate;

    /// <summary>
    /// Read only when purpose is PLAY; values 0 to 7 pick a clip, for example 5 plays doppler, and
    /// any other value plays nothing.
    /// </summary>
    public int toPlay;

    private float gasRate;

    private int playIndex;

    private int d;

    private int toStop;

    private int[] soundId = new int[7];

    private float lvol;

    private float rvol;

    void Start()
    {
        // The "as" cast yields null instead of throwing if the asset is missing or is not an
        // AudioClip, and these loads replace any clips set in the inspector.
        anfo = Resources.Load("Audio/anfo") as AudioClip;
        anfobg = Resources.Load("Audio/anfobg") as AudioClip;
        afostart = Resources.Load("Audio/afostart") as AudioClip;
        afoClip = Resources.Load("Audio/afo") as AudioClip;
        doppler = Resources.Load("Audio/afodoppler") as AudioClip;
        stop = Resources.Load("Audio/afostop") as AudioClip;
        alcohol = Resources.Load("Audio/alcohol") as AudioClip;
    }

    void Update()
    {
    }

    public void playSound()
    {
        if (purpose == PLAY)
        {
            if (toPlay == SOUND_ANFOBG)
            {
                audio.PlayOneShot(anfobg);
            }
            else if (toPlay == SOUND_ANFO)
            {
                audio.PlayOneShot(anfo);
            }
            else if (toPlay == SOUND_AFOSTART)
            {
                audio.PlayOneShot(afostart);
            }
            else if (toPlay == SOUND_AFO)
            {
                audio.PlayOneShot(afoClip);
            }
            else if (toPlay == SOUND_AFONITROUS)
            {
                // Code 4 plays the same clip as code 3.
                audio.PlayOneShot(afoClip);
            }
            else if (toPlay == SOUND_AFODOPPLER)
            {
                audio.PlayOneShot(doppler);
            }
            else if (toPlay == SOUND_AFOSTOP)
            {
                audio.PlayOneShot(stop);
            }
            else if (toPlay == SOUND_ALCOHOL)
            {
                audio.PlayOneShot(alcohol);
            }
        }
        else if (purpose == STOP)
        {
        }
        else if (purpose == VOLUME)
        {
        }
    }
}
