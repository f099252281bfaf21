using UnityEngine;

public class FollowPlayerOnlyInOneDirection : MonoBehaviour
{
    public GameObject myPlayer;
    public Vector3 offset;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Only z tracks the player. x stays 0 and y stays offset.y, so lane changes and jumps
        // don't move it.
        Vector3 pos = new Vector3();
        pos.x = 0;
        pos.y = offset.y;
        pos.z = myPlayer.transform.position.z + offset.z;
        transform.position = pos;
    }
}
