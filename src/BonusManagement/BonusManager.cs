/*
 * Holds the player's timed power-ups. invincible raises the Rigidbody mass to 10000 and shows a
 * visualiser mesh. Jumper sets a flag that makes Update call MovePlayer.Jump every frame. Each one
 * starts a coroutine that undoes its effect after four seconds. MovePlayer reads getInvincible to
 * skip death on enemy hits and to scale the jump force. Start looks up both visualiser objects by
 * scene name and hides them, so it must run before either bonus is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BonusManager : MonoBehaviour
{
    private Rigidbody myRigidBody;
    private bool isInvincible;
    private GameObject visualisationMeshInvincible;
    private GameObject visualisationMeshJumper;
    private MovePlayer myMovePlayer;

    private bool jumpEnabler;//true = pour jump ; false = pas de jump
    //temps pour chaque bonus
    private float timeInvincible = 4.0f;
    private float timeJumper = 4.0f;


    // Start is called before the first frame update
    void Start()
    {
        myRigidBody = GetComponent<Rigidbody>();
        myMovePlayer = GetComponent<MovePlayer>();
        visualisationMeshInvincible = GameObject.Find("Bonus_Invincibility_Mesh_Visualiser");
        visualisationMeshInvincible.GetComponent<SkinnedMeshRenderer>().enabled = false;
        visualisationMeshJumper = GameObject.Find("Bonus_Jumper_Mesh_Visualiser");
        visualisationMeshJumper.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Jump input only takes effect while this flag is set, because MovePlayer.Update does not
        // call Jump itself.
        if(jumpEnabler){
            visualisationMeshJumper.GetComponent<SkinnedMeshRenderer>().enabled = true;
            myMovePlayer.Jump();//allow jump while Jump enabled
            return;
        }
        visualisationMeshJumper.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }

    //changer que la mass
    public void invincible(){
        isInvincible = true;
        myRigidBody.mass = 10000f;        
        visualisationMeshInvincible.GetComponent<SkinnedMeshRenderer>().enabled = true;
        StartCoroutine(StayInvincible(timeInvincible));
    }

    private IEnumerator StayInvincible(float timeInvincible_){
        yield return new WaitForSeconds(timeInvincible_);
        isInvincible = false;
        // Restores the mass to 80. A second pickup inside the window starts another coroutine, and
        // the earlier one still ends invincibility at its own four-second mark.
        myRigidBody.mass = 80f;
        visualisationMeshInvincible.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }

    public void Jumper(){
        jumpEnabler = true;
        StartCoroutine(StayJumper(timeJumper));
    }

    private IEnumerator StayJumper(float timeJumper_){
        yield return new WaitForSeconds(timeJumper_);
        jumpEnabler = false;
        visualisationMeshJumper.GetComponent<SkinnedMeshRenderer>().enabled = false;
    }

    public bool getInvincible(){
        return isInvincible;
    }

}
