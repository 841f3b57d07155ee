/*
 * Plays a scene's music as an optional intro followed by a looping track. PlayMusic stops the
 * current music, preloads both clips, starts the intro once and sets cueMusicLoop. Update polls
 * the intro each frame and starts the loop as soon as the intro stops playing. Start and Play
 * respect the music setting in Persistence. StopMusic also clears the cue, so a stopped intro
 * cannot trigger the loop.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{

    public string clipIntro;
    public string clipLoop;
    public float volume;
    public bool autoPlay;

    private bool cueMusicLoop = false;

    private AudioSource musicIntro;
    private AudioSource musicLoop;


    // Use this for initialization
    void Start()
    {
        if (Persistence.Instance.Music && autoPlay)
        {
            SoundManager.Instance.StopMusic();
            PlayMusic(clipIntro, clipLoop);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (cueMusicLoop)
        {
            //Si sonaba la intro pero ya ha acabado, paso al loop
            if (!musicIntro.isPlaying)
            {
                Debug.Log("Jump to music loop");
                cueMusicLoop = false;
                musicLoop = SoundManager.Instance.PlayMusic(clipLoop, volume, true);
            }
        }
    }

    public void Play()
    {
        if (Persistence.Instance.Music)
        {
            PlayMusic(clipIntro, clipLoop);
        }
    }

    public void PlayMusic(string intro, string loop)
    {
        // Stop all music to start new track
        StopMusic();

        // Only play intro if there is intro
        if (intro != null)
        {
            Debug.Log("Play intro");
            SoundManager.Instance.PreLoad(intro);
            SoundManager.Instance.PreLoad(loop);
            //Lanzamos la pista
            musicIntro = SoundManager.Instance.PlayMusic(intro, volume, false);
            // The loop is started later by Update, not here, so the two tracks never overlap.
            cueMusicLoop = true;
        }
        else
        {
            //Si no hay intro directamente la pista de loop
            musicLoop = SoundManager.Instance.PlayMusic(loop, volume, true);
            cueMusicLoop = false;
        }

    }

    public void StopMusic()
    {
        SoundManager.Instance.StopMusic();
        cueMusicLoop = false;
    }
}
