using UnityEngine;

/// <summary>
/// Plays the loop clip on its audio source from Start, looping when islooping is set.
/// </summary>
public class MusicController : MonoBehaviour
{
    public AudioClip loop;
    public AudioSource audioSource;
    public bool islooping;

    void Start()
    {
        audioSource.clip = loop;
        audioSource.loop = islooping;
        audioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
