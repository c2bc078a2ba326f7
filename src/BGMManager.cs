/*
 * Plays the current scene's background music on the attached AudioSource, and mutes or unmutes it
 * according to the BGM setting. SetVolumeBGM sets a temporary volume and starts a countdown.
 * Update then puts the volume back to 1 once the countdown ends.
 */
using UnityEngine;

public class BGMManager : SingleTon<BGMManager>
{
    AudioClip introBgm;
    AudioClip MenuBgm;
    AudioClip GameBgm;
    /// <summary>
    /// Seconds until the volume is put back to 1; zero means no restore is pending.
    /// </summary>
    public float volumeControlTime;
    public float tickTime;
    // Use this for initialization
    void Start()
    {
        volumeControlTime = 0;
        tickTime = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Example: SetVolumeBGM(0.3f, 2) sets the volume to 0.3 and returns it to 1 after about
        // two seconds of frame time.
        if(volumeControlTime != 0)
        {
            tickTime += Time.deltaTime;
            if(tickTime >= volumeControlTime)
            {
                gameObject.GetComponent<AudioSource>().volume = 1;
                // Clearing the countdown makes the restore happen only once.
                volumeControlTime = 0;
            }
        }
    }

    internal void StopBGM()
    {
        GetComponent<AudioSource>().Stop();
    }

    internal void PlayBGM()
    {
        GD.Log("play BGM :" + GD.Setting.BGM);
        if (GD.Setting.BGM)
        {
            GetComponent<AudioSource>().mute = false;

            if(GD.currentScene == GD.E_Scene.Intro)
            {
                GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Common/BGM/OpeningBGM");
                GetComponent<AudioSource>().Play();
            }
            else if(GD.currentScene == GD.E_Scene.Main)
            {
                // In the Main scene, the main track plays only in the MAIN major state; other
                // states reuse the opening track.
                if (SingleTon<StateManager>.instance.GetMajorState() == StateManager.MAJOR_STATE.MAIN)
                {
                    GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Common/BGM/mainBGM");
                }
                else
                {
                    GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Common/BGM/OpeningBGM");
                }
                GetComponent<AudioSource>().Play();
            }
            else if(GD.currentScene == GD.E_Scene.Game)
            {
                GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Common/BGM/GameBGM");
                GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            // Muting leaves any current clip playing silently, so a later SetBgm(true) just
            // unmutes it.
            GetComponent<AudioSource>().mute = true;
        }
    }

    internal void SetBgm(bool BGM)
    {
        if (BGM)
        {
            GetComponent<AudioSource>().mute = false;
            // Plays the scene's track only if none is playing (music off from the start never
            // loaded one), so unmuting never restarts playback.
            if (!GetComponent<AudioSource>().isPlaying)
            {
                PlayBGM();
            }
        }
        else
        {
            GetComponent<AudioSource>().mute = true;
        }
    }

    public void SetVolumeBGM(float _volume, float _time)
    {
        // Restarts the countdown. A _time of 0 keeps the new volume, because Update skips the
        // restore when the countdown is zero.
        tickTime = 0;
        volumeControlTime = _time;
        gameObject.GetComponent<AudioSource>().volume = _volume;
    }
}
