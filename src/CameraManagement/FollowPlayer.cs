using UnityEngine;

public class FollowPlayer : MonoBehaviour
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
        
    }

    /// <summary>
    /// LateUpdate runs after the player's Update, so the camera uses this frame's position.
    /// </summary>
    void LateUpdate(){
        transform.position = myPlayer.transform.position + offset;
    }
}
