/*
 * When an object tagged "Player" enters the trigger, it plays the child particles and the attached
 * sound and hides the child mesh. It turns on jumping through the player's BonusManager if
 * present, and destroys the pickup two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusJumper : MonoBehaviour
{
    private ParticleSystem myParticle;
    private AudioSource myAudioSource;

    // Start is called before the first frame update
    void Start()
    {
        myParticle = GetComponentInChildren<ParticleSystem>();
        myAudioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.tag == "Player"){
            myParticle.Play();

            gameObject.GetComponentInChildren<MeshRenderer>().enabled = false;
            // Started by method name, so renaming deleteObject stops the removal.
            StartCoroutine("deleteObject");
            if(other.gameObject.GetComponent<BonusManager>()!=null){
                other.gameObject.GetComponent<BonusManager>().Jumper();
            }

            myAudioSource.Play();
        }
    }

    private IEnumerator deleteObject(){
        yield return new WaitForSeconds(2.0f);
        Destroy(gameObject);
    }
}
