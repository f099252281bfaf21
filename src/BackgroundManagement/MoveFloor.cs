using UnityEngine;

public class MoveFloor : MonoBehaviour
{
    private GameObject player;

    [SerializeField] private GameObject floor;

    //Accéder aux enfants du Floor
    // Start is called before the first frame update
    void Start()
    {
        // The direct child named "Sol" replaces any inspector value; GetChildWithName gives null
        // when no child has that name.
        floor = GetChildWithName(gameObject, "Sol");
        player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Once the player reaches the child's z, this object jumps forward so its own z equals
        // that z.
        if(player.transform.position.z >= floor.transform.position.z)
        {
        Vector3 Position = new Vector3(transform.position.x, transform.position.y, floor.transform.position.z);
        // Rotation is reset to identity on each jump.
        transform.SetPositionAndRotation(Position, Quaternion.identity);
        }
    }
    private GameObject GetChildWithName(GameObject obj, string name) {
        Transform trans = obj.transform.Find(name);
        if (trans != null) {
            return trans.gameObject;
        } else {
            return null;
        }
    }
}
