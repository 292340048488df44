using UnityEngine;

/// <summary>
/// Holds a clip and source, but Start and Update do nothing with them.
/// </summary>
public class MusicController : MonoBehaviour
{
    public AudioClip loop;
    public AudioSource audioSource;
    public bool islooping;

    void Start()
    {
         
    }

    // Update is called once per frame
    void Update()
    {
    
    }
}
