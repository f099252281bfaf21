/*
 * Counts avoided cars. When an object tagged "Ennemi" enters this trigger while the player is not
 * struck, carAvoided rises by one and the car is destroyed two seconds later. Objects whose name
 * contains "Bonus" are destroyed after half a second. ScoreManagerSingleton reads the count via
 * getCarAvoided.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class countDetector : MonoBehaviour
{
    private int carAvoided;
    IEnumerator myCoroutine;
    GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
    }

    //collision des voitures
    void OnTriggerEnter(Collider other)
    {
        // Cars passing after a hit do not count.
        if (other.gameObject.CompareTag("Ennemi") && !(player.GetComponent<MovePlayer>().getIsStriked()))
        {
            carAvoided++;
            myCoroutine = DestroyAfterTime(2.0f, other.gameObject);
            StartCoroutine(myCoroutine);
        }

        if (other.gameObject.name.Contains("Bonus"))
        {
            myCoroutine = DestroyAfterTime(0.5f, other.gameObject);
            StartCoroutine(myCoroutine);
        }

    }

    public int getCarAvoided(){
        return carAvoided;
    }

    IEnumerator DestroyAfterTime(float value_, GameObject destroyedGameObject_)
    {
        yield return new WaitForSeconds(value_);
        Destroy(destroyedGameObject_);
    }

}
