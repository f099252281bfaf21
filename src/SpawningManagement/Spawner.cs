/*
 * Spawns a random prefab from listCar every repeatRate seconds in one of five lanes offset along x
 * from the spawner. It never picks the same lane twice in a row, and can parent each spawned
 * object to itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    // Start is called before the first frame update
    private int lineIndex = 2;
    private int nombreDeLignes = 5;
    private int largeurLigne = 5;
    [SerializeField]private List<GameObject> listCar = new List<GameObject>();
    [SerializeField]private float repeatRate = 0.25f;
    private int lastLineSpawned;

    private float myTimer;
    public bool makeSpawnedChildOfSpawner;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //Spawner
        myTimer += Time.deltaTime;
        if (myTimer > repeatRate)
        {
            Spawn();
            // Subtracting keeps the leftover time, so spawns follow the repeatRate schedule
            // despite uneven frame lengths; at most one spawns per frame.
            myTimer -= repeatRate;
        }
    }

    //Spawner une voiture
    private void Spawn()
    {
        while (lineIndex == lastLineSpawned)
        {
            lineIndex = Random.Range(0, nombreDeLignes);
        }
        lastLineSpawned = lineIndex;

        int randomcar = Random.Range(0, listCar.Count);
        Vector3 spawnPosition = new Vector3(transform.position.x + lineIndex * largeurLigne, transform.position.y, transform.position.z);

        GameObject myNewGameObject = Instantiate(listCar[randomcar], spawnPosition, transform.rotation);
        if (makeSpawnedChildOfSpawner)
        {
            myNewGameObject.transform.parent = transform;
        }
    }
}
