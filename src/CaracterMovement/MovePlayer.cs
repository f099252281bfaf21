/*
 * Drives the player each frame: it reads the Move, Jump and PauseGame input actions, steps
 * sideways between five lanes spaced five units apart, and moves along local forward at speed.
 * Jump is called by BonusManager while its jump bonus is active. Touching an object tagged
 * "Ennemi" without invincibility freezes movement, and two seconds later it sets dead, which
 * ScoreManagerSingleton polls to end the game. RestartPlayer clears these flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class MovePlayer : MonoBehaviour
{
    private PlayerInput myInput;
    private InputAction myMoveAction;
    private InputAction myJumpAction;
    private InputAction myPauseAction;
    private Animator myAnimator;
    private BoxCollider myBoxCollider;
    private Rigidbody myRigidbody;
    private ManageParticleSystem mymanagerParticleSystem;
    private BonusManager myBonusManager;
    private float speed = 20.0f;
    private float rotationSpeed = 200.0f;
    private float sideSpeed = 20.0f;

    /// <summary>
    /// Target lane, kept in 0 to nombreDeLignes - 1. A lane centre sits at x = lineIndex *
    /// largeurLigne, so the default lane 2 is at x = 10.
    /// </summary>
    private int lineIndex = 2;
    private int nombreDeLignes = 5;
    private int largeurLigne = 5;

    [SerializeField]private bool isGrounded = true;
    [SerializeField]private GameObject gameManager;
    private float standardJumpForce = 800;
    private bool isStriked;
    private bool StartedCoroutine;
    private bool dead;

    private SoundManager mySoundManager;

    // Start is called before the first frame update
    void Start()
    {
        myInput = GetComponent<PlayerInput>();
        myMoveAction = myInput.actions["Move"];
        myJumpAction = myInput.actions["Jump"];
        myPauseAction = myInput.actions["PauseGame"];
        myAnimator = GetComponent<Animator>();
        myBoxCollider = GetComponent<BoxCollider>();
        myRigidbody = GetComponent<Rigidbody>();
        mymanagerParticleSystem = GetComponentInChildren<ManageParticleSystem>();
        myBonusManager = GetComponent<BonusManager>();
        mySoundManager = GetComponent<SoundManager>();
        gameManager = GameObject.Find("SpawnGameManager");
    }

    // Update is called once per frame
    void Update()
    {
        // Once struck, the player neither moves nor can pause, and the animator speed drops to 0.
        if (isStriked)
        {
            myAnimator.SetFloat("Speed_f", 0);
            return;
        }
        MoveCaracter();
        StartPause();
        //Avancer
        transform.Translate(Vector3.forward * Time.deltaTime * speed);
        
    }

    private void StartPause(){
        if(myPauseAction.triggered){
            gameManager.GetComponent<ScoreManagerSingleton>().SetGamePause();
        }
    }

    //Saut
    public void Jump()
    {
        float jumpForce = 0f;
        if (myJumpAction.triggered && isGrounded)
        {
            if (myBonusManager.getInvincible())
            {
                // Invincibility also sets the mass to 10000 instead of 80, and 10000 / 80 = 125.
                // So 800 * 125 on 10000 gives the same upward velocity as 800 on 80.
                jumpForce = standardJumpForce * 125;
            }
            else
            {
                jumpForce = standardJumpForce;
            }
            myAnimator.SetTrigger("Jump_trig");
            myRigidbody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
            mySoundManager.PlayJumpSound();
        }
    }

    //Mouvement d'un coté à l'autre
    private void MoveCaracter()
    {
        float marge = 0.1f;
        Vector2 actionVector = myMoveAction.ReadValue<Vector2>();
        
        // A lane change is accepted only within marge (0.1) of the current lane centre and only
        // for x exactly 1 or -1, so no lane is skipped mid-move. For example, at x = 10.05 in lane
        // 2, pressing right targets lane 3 at x = 15.
        if (actionVector.x == 1 && transform.position.x <= lineIndex * largeurLigne + marge && transform.position.x >= lineIndex * largeurLigne - marge)
        {
            changelineIndex(1);
        }
        if (actionVector.x == -1 && transform.position.x <= lineIndex * largeurLigne + marge && transform.position.x >= lineIndex * largeurLigne - marge)
        {
            changelineIndex(-1);
        }

        // Steps toward the target centre at sideSpeed and clamps on overshoot. At the centre, both
        // branches run (right, then left), and each is clamped back.
        if (transform.position.x <= lineIndex * largeurLigne)
        {
            transform.Translate(Vector3.right * Time.deltaTime * sideSpeed);
            if (transform.position.x > lineIndex * largeurLigne)
            {
                transform.SetPositionAndRotation(new Vector3(lineIndex * largeurLigne, transform.position.y, transform.position.z), transform.rotation);
            }
        }
        if (transform.position.x >= lineIndex * largeurLigne)
        {
            transform.Translate(-Vector3.right * Time.deltaTime * sideSpeed);
            if (transform.position.x < lineIndex * largeurLigne)
            {
                transform.SetPositionAndRotation(new Vector3(lineIndex * largeurLigne, transform.position.y, transform.position.z), transform.rotation);
            }
        }
        myAnimator.SetFloat("Speed_f", 1);
    }

    private void changelineIndex(int value_)
    {
        if (value_ > 0)
        {
            // Keeps the index in 0..4, so pressing right in lane 4 does nothing.
            if (lineIndex >= (nombreDeLignes - 1))
            {
                return;
            }
        }
        else
        {
            if (lineIndex <= 0)
            {
                return;
            }
        }
        lineIndex += value_;
    }

    public void setSpeed(int speed_){
        if(speed_ < 0){
            return;
        }
        speed = speed_;
    }

    private void OnCollisionEnter(Collision collision)
    {

        if (collision.gameObject.tag.Equals("Floor"))
        {
            isGrounded = true;
        }
        if (collision.gameObject.CompareTag("Ennemi"))
        {
            // The hit sound plays on every enemy contact, even while invincible.
            mySoundManager.PlayHitSound();
        }
        if (collision.gameObject.CompareTag("Ennemi") && !myBonusManager.getInvincible())
        {
            // Keeps repeated contacts from restarting the death timer and particles; nothing in
            // this class resets it.
            if (!StartedCoroutine)
            {
                StartCoroutine("SetDeadAfterTime");
                StartedCoroutine = true;
                mymanagerParticleSystem.StartParticleSystem();
            }

            isStriked = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag.Equals("Floor"))
        {
            // Leaving a floor-tagged object clears isGrounded, so Jump needs contact with the
            // floor.
            isGrounded = false;
        }
    }
    private IEnumerator SetDeadAfterTime()
    {
        yield return new WaitForSeconds(2.0f);
        dead = true;
    }

    public bool getDead()
    {
        return dead;
    }

    public bool getIsStriked(){
        return isStriked;
    }

    public void RestartPlayer()
    {
        isGrounded = true;
        isStriked = false;
        dead = false;
        
    }
}
