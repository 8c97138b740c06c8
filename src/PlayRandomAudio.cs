/*
 * Plays a random clip from clip on this object's AudioSource at start and again every secondiDelay
 * seconds.
 */
using UnityEngine;

public class PlayRandomAudio : MonoBehaviour
{
    public AudioClip[] clip = new AudioClip[4];
    public float secondiDelay;
    private float timer;
    private AudioSource src;

    void Start()
    {
        src = GetComponent<AudioSource>();
        RandomSound();
    }

    void Update()
    {
        timer += Time.deltaTime;
        if(timer >= secondiDelay)
        {
            timer = 0;
            RandomSound();
        }
    }

    void RandomSound()
    {
        // The integer Range excludes its maximum, so any index may be picked; clip must not be
        // empty.
        src.clip = clip[UnityEngine.Random.Range(0, clip.Length)];
        src.Play();
    }
}
