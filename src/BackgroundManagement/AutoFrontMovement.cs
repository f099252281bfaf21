using UnityEngine;

public class AutoFrontMovement : MonoBehaviour
{
    // Start is called before the first frame update
    private int speed = 20;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so speed is in units per second whatever the frame rate.
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
    }

    public void SetSpeed(int speed_){
        speed = speed_;
    }
}
