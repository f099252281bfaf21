using UnityEngine;

public class SoundManager : MonoBehaviour
{

    private AudioSource myAudioSource;
    [SerializeField]private AudioClip myJumpSound;
    [SerializeField]private AudioClip myHitSound;

    // Start is called before the first frame update
    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.clip = myJumpSound;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// One AudioSource is shared, so setting a new clip cuts off whatever sound was playing.
    /// </summary>
    public void PlayHitSound(){
        myAudioSource.clip = myHitSound;
        myAudioSource.Play();
    }

    public void PlayJumpSound(){
        myAudioSource.clip = myJumpSound;
        myAudioSource.Play();
    }

}
