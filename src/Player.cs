/*
 * Moves the character along a spline while the mouse button is held, after a 0.8 second start
 * delay, and reacts to tagged trigger colliders with animations, an upward impulse or a pause. The
 * run and collision flags gate input and hazard reactions. StopCharacter clears them, and
 * StartRunningAgain restores them after a delay, then resumes running or idle depending on the
 * running flag, which keeps tracking the button during a pause. Reaching a Rank Decider reports to
 * GameManager, which picks the complete or fail panel from its shared rank count. The Animator
 * integer Player selects states 0 to 7.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    public GameObject playerParent;
    public Slider playerProgressBar;
    public Transform finalPosition;
    public GameObject splash;
    SplineFollower playerFollowPath;
    Rigidbody rb;
    Animator animator;
    bool run;
    bool running;
    bool collision;
    bool setParent;
    bool masterController;
    
    void Start()
    {
        playerFollowPath = GetComponent<SplineFollower>();
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();

        run = true;
        collision = true;

        StartCoroutine(MasterControllerOnDelay());
    }

    void Update()
    {
        // Runs every frame before input is read, so the bar follows the character even while it is
        // stopped.
        PlayerProgress();

        if(Input.GetMouseButtonDown(0) && masterController)
        {
            // running is set even when run is false, so a pending StartRunningAgain resumes
            // running if the button is still held.
            running = true;

            if(run)
            {
                PlayerRun();
            }
            if(!setParent)
            {
                setParent = true;
                this.transform.parent = playerParent.transform;
            }
        }
        if(Input.GetMouseButtonUp(0) && masterController)
        {
            running = false;

            if(run)
            {
                PlayerIdle();
            }
            
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Blades") && collision)
        {
            Instantiate(splash, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z), Quaternion.identity);
            PlayerStamble();
        }
        if(other.gameObject.CompareTag("Hammer") && collision)
        {
            Instantiate(splash, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z), Quaternion.identity);
            PlayerSmashed();
        }
        // Unlike the other hazards, Spin starts no restart coroutine and does not stop the spline
        // follower, so run and collision stay false until something else restores them, such as
        // SpecialFallForward.
        if(other.gameObject.CompareTag("Spin") && collision)
        {
            Instantiate(splash, new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z), Quaternion.identity);
            FallForward();
        }
        if (other.gameObject.CompareTag("Spring") && collision)
        {
            PlayerJump();
        }
        // This check is not gated by collision, so the finish registers even mid-stumble or
        // mid-jump.
        if (other.gameObject.CompareTag("Rank Decider"))
        {
            // A pending restart is dropped so it can't undo the finish.
            StopAllCoroutines();
            // Rank 0 means no earlier finish was recorded, so only that first arrival wins;
            // PlayerRank then raises the count for later arrivals.
            if (GameManager.instance.rank == 0)
            {
                PlayerWin();
                GameManager.instance.GeneralPaneOff();
                GameManager.instance.LevelCompletePanelOn();
            }
            else
            {
                PlayerLoose();
                GameManager.instance.GeneralPaneOff();
                GameManager.instance.LevelFailPanelOn();
            }

            GameManager.instance.PlayerRank();
        }
        
    }
    void PlayerProgress()
    {
        // Progress is the ratio of z positions: at z 25 with the final position at z 100, the bar
        // reads 0.25.
        playerProgressBar.value = this.transform.position.z / finalPosition.position.z;
    }

    void PlayerIdle()
    {
        animator.SetInteger("Player", 0);
        playerFollowPath.follow = false;
    }

    void PlayerRun()
    {
        animator.SetInteger("Player", 1);
        playerFollowPath.follow = true;
    }

    void PlayerStamble()
    {
        animator.SetInteger("Player", 2);

        StopCharacter();
        StartCoroutine(StartRunningAgain(2.2f));
    }

    void PlayerSmashed()
    {
        animator.SetInteger("Player", 3);

        StopCharacter();
        StartCoroutine(StartRunningAgain(1.6f));
    }

    void FallForward()
    {
        animator.SetInteger("Player", 4);
        run = false;
        collision = false;
    }

    public void SpecialFallForward()
    {
        StopCharacter();
        StartCoroutine(StartRunningAgain(1.6f));
    }

    void PlayerWin()
    {
        StopCharacter();
        animator.SetInteger("Player", 5);
    }

    void PlayerLoose()
    {
        StopCharacter();
        animator.SetInteger("Player", 6);
    }

    void PlayerJump()
    {
        animator.SetInteger("Player", 7);
        // The impulse is 9 along world up, and collision stays off for the 1.8 seconds before
        // StartRunningAgain, so hazards are ignored while jumping.
        rb.AddForce(Vector3.up * 9, ForceMode.Impulse);
        run = false;
        collision = false;
        
        StartCoroutine(StartRunningAgain(1.8f));
    }

    void MasterControllerOff()
    {
        masterController = false;
    }

    public void StopCharacter()
    {
        run = false;
        collision = false;
        playerFollowPath.follow = false;
    }

    IEnumerator MasterControllerOnDelay()
    {
        yield return new WaitForSeconds(0.8f);
        masterController = true;
    }

    IEnumerator StartRunningAgain(float timer)
    {
        yield return new WaitForSeconds(timer);
        collision = true;
        run = true;

        if(running)
        {
            PlayerRun();
        }
        else
        {
            PlayerIdle();
        }
    }
}
