/*
 * Drives a puzzle with four floor switches that this object's trigger touches. Switches 1 and 4
 * each turn their parent platform 90 degrees and back, carrying the player and any block sitting
 * on the platform's pivot point. Switch 3 flips the turning direction of switch 4's platform.
 * Switch 2 moves the camera and, in publish mode, brings in a second set of towers and blocks.
 * OnTriggerEnter finds the pivot block, checks the platform's collision helper and starts a
 * coroutine. That coroutine locks BlockControl input, parents the player, rotates, then releases
 * the block and input, while OnTriggerExit raises the switch and unparents the player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Puz8_Switch : MonoBehaviour
{
    public bool publish;
    Transform switch1;
    Transform switch2;
    Transform switch3;
    Transform switch4;
    Transform player;
    public Transform mainCamera;
    Transform blockRotPlaceholder;
    public Transform cameraPoint;
    public Transform fPointRot1;
    public Transform fPointRot2;
    public Transform control;

    /// <summary>
    /// Holds the fPoints whose parent is tagged Blocks/Block; it is filled once in Start and
    /// scanned on each press of switch 1 or 4.
    /// </summary>
    private List<Transform> blockfPoints = new List<Transform>();
    /// <summary>
    /// Each hit flag stops a switch from firing again until the trigger has left it, while
    /// hitSwitch2 instead alternates the camera target in iSwitch2.
    /// </summary>
    bool hitSwitch1;
    bool hitSwitch2;
    bool hitSwitch3;
    bool hitSwitch4;
    public GameObject rotColHelp1;
    public GameObject rotColHelp2;


    public Transform[] cameraPoints = new Transform[3];
    public Transform[] blocks1 = new Transform[6];
    public Transform[] blocksPoints1 = new Transform[6];

    GameObject[] fPointArray;
    BlockControl controlScript;
    BlockStatus blockStatus;
    Puz0_rot_col rot_col_Status1;
    Puz0_rot_col rot_col_Status2;
    Animator anim;

    float initialRot1;
    float initialRot2;
    /// <summary>
    /// These factors multiply the 90 degree turn, and switch 3 flips adjRot2Switch between 1 and
    /// -1.
    /// </summary>
    float adjRot1Switch = 1;
    float adjRot2Switch = 1;
    float adjRot1;
    float adjRot2;
    /// <summary>
    /// rotRight and rotRight2 record whether each platform is turned; every successful press
    /// toggles them, so presses alternate between the turned yaw and the starting yaw.
    /// </summary>
    bool rotRight;
    bool rotRight2;
    int switchhOrderCounter = 1;
    bool switchOrderBroken;
    /// <summary>
    /// Set on the first run of iSwitch2; after that, switch 2 only alternates the camera between
    /// two points.
    /// </summary>
    bool sceneSwitchActivated;

    public GameObject[] towersSecond;

    AudioSource[] audioS;
    AudioSource audioEffects;

    public AudioClip aEffectButton1;
    public AudioClip aEffectButton2;
    public GameObject soundManager;

    public Material SwitchState1;
    public Material SwitchState2;

    void Awake()
    {
        // Each tag must exist in the scene, because .transform is read straight from the search
        // result.
        switch1 = GameObject.FindGameObjectWithTag("Puz0/Switch1").transform;
        switch2 = GameObject.FindGameObjectWithTag("Puz0/Switch2").transform;
        switch3 = GameObject.FindGameObjectWithTag("Puz0/Switch3").transform;
        switch4 = GameObject.FindGameObjectWithTag("Puz0/Switch4").transform;

        // The player transform is the parent of the tagged object, so parenting and animation act
        // on that whole rig.
        player = GameObject.FindGameObjectWithTag("Player").transform.parent;
        fPointArray = GameObject.FindGameObjectsWithTag("fPoint");
    }

    void Start()
    {
        audioS = soundManager.GetComponents<AudioSource>();
        // Effects play on the second AudioSource of the sound manager, so it needs at least two.
        audioEffects = audioS[1];
        // These are the base yaws of switch 1 and switch 4 at load; the platform targets in
        // iSwitch1 and iSwitch4 are these values minus an offset.
        initialRot1 = switch1.eulerAngles.y;
        initialRot2 = switch4.eulerAngles.y;

        for (int i = 0; i < towersSecond.Length; i++)
        {
            // Lifts each second-set tower 100 units at once (time 0); in publish mode, iSwitch2
            // lowers them by the same 100.
            iTween.MoveAdd(towersSecond[i], iTween.Hash("y", 100, "time", 0));
        }

        for (int i = 0; i < fPointArray.Length; i++)
        {
            // Only fPoints on blocks are kept, and every fPoint must have a parent for this check.
            if (fPointArray[i].transform.parent.tag == "Blocks/Block")
                blockfPoints.Add(fPointArray[i].transform);
        }

        controlScript = control.gameObject.GetComponent<BlockControl>();
        rot_col_Status1 = rotColHelp1.GetComponent<Puz0_rot_col>();
        rot_col_Status2 = rotColHelp2.GetComponent<Puz0_rot_col>();

        player = GameObject.FindWithTag("Player").transform.parent;
        anim = player.GetComponent<Animator>();
    }

    void OnTriggerEnter(Collider col)
    {
        //Switch1
        if (col.tag == "Puz0/Switch1" && !hitSwitch1)
        {
            //switch starts
            iTween.MoveAdd(switch1.gameObject, iTween.Hash("y", -0.25f, "time", .5f));
            hitSwitch1 = true;
            // Cleared so that a later release never acts on a block from an earlier press.
            blockRotPlaceholder = null;

            // Takes the first block fPoint within 0.1 units of the pivot point, skipping the pivot
            // itself by name, and parents that block to the platform so it turns along with it.
            for (int i = 0; i < blockfPoints.Count; i++)
            {
                if (Vector3.Distance(blockfPoints[i].position, fPointRot1.position) < 0.1f && blockfPoints[i].name != fPointRot1.name)
                {
                    blockfPoints[i].parent.SetParent(switch1.parent);
                    blockRotPlaceholder = blockfPoints[i].parent;
                    break;
                }
            }

            // The turn starts only when the helper's counter is exactly 2; any other count plays
            // the second button sound and the platform stays put.
            if (rot_col_Status1.counter == 2)
            {
                audioEffects.PlayOneShot(aEffectButton1, 0.6f);
                StartCoroutine("iSwitch1");
            }
            else
            {
                audioEffects.PlayOneShot(aEffectButton2, 0.6f);
                // The platform stays still, so the block on its pivot is let go at once.
                if (blockRotPlaceholder != null)
                    blockRotPlaceholder.SetParent(null);
            }

            hitSwitch1 = true;
        }

        // Switch 2 has no hit flag, so every entry sinks it again and starts another iSwitch2.
        if (col.tag == "Puz0/Switch2")
        {
            audioEffects.PlayOneShot(aEffectButton1, 0.6f);
            iTween.MoveAdd(switch2.gameObject, iTween.Hash("y", -0.25f, "time", .5f));
            StartCoroutine("iSwitch2");
        }

        //Switch3
        if (col.tag == "Puz0/Switch3" && !hitSwitch3)
        {
            //switch starts
            iTween.MoveAdd(switch3.gameObject, iTween.Hash("y", -0.25f, "time", .5f));
            audioEffects.PlayOneShot(aEffectButton1, 0.6f);

            // Toggles switch 4's direction: the material shows the state, and rotColHelp2 jumps 7
            // units along x, then back by 7 on the next press. For example, with adjRot2Switch at
            // -1 the next turn targets initialRot2 + 90 instead of initialRot2 - 90.
            if (adjRot2Switch != -1)
            {
                switch4.gameObject.GetComponent<Renderer>().sharedMaterial = SwitchState2;
                iTween.MoveAdd(rotColHelp2.gameObject, iTween.Hash("x", 7, "time", 0));
                adjRot2Switch = -1;
            }
            else
            {
                adjRot2Switch = 1;
                switch4.gameObject.GetComponent<Renderer>().sharedMaterial = SwitchState1;
                iTween.MoveAdd(rotColHelp2.gameObject, iTween.Hash("x", -7, "time", 0));
            }

            hitSwitch3 = true;
        }


        //Switch4
        if (col.tag == "Puz0/Switch4" && !hitSwitch4)
        {
            //switch starts
            iTween.MoveAdd(switch4.gameObject, iTween.Hash("y", -0.25f, "time", .5f));
            hitSwitch4 = true;
            blockRotPlaceholder = null;
            // Runs the same pivot search as switch 1, against fPointRot2 and switch 4's platform.
            for (int i = 0; i < blockfPoints.Count; i++)
            {
                if (Vector3.Distance(blockfPoints[i].position, fPointRot2.position) < 0.1f && blockfPoints[i].name != fPointRot2.name)
                {
                    blockfPoints[i].parent.SetParent(switch4.parent);
                    blockRotPlaceholder = blockfPoints[i].parent;
                    break;
                }
            }

            if (rot_col_Status2.counter == 2)
            {
                audioEffects.PlayOneShot(aEffectButton1, 0.6f);
                StartCoroutine("iSwitch4");
            }
            else
            {
                audioEffects.PlayOneShot(aEffectButton2, 0.6f);
                // The platform stays still, so the block on its pivot is let go at once.
                if (blockRotPlaceholder != null)
                    blockRotPlaceholder.SetParent(null);
            }

            hitSwitch4 = true;
        }


    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Puz0/Switch1" && hitSwitch1)
        {
            // Leaving switch 1 or 4 detaches the player from the platform it joined during the
            // turn; each switch rises by the 0.25 it was lowered.
            player.SetParent(null);
            iTween.MoveAdd(switch1.gameObject, iTween.Hash("y", 0.25f, "time", .5f));
            hitSwitch1 = false;
        }

        if (col.tag == "Puz0/Switch2")
        {
            iTween.MoveAdd(switch2.gameObject, iTween.Hash("y", 0.25f, "time", .5f));
        }

        if (col.tag == "Puz0/Switch3" && hitSwitch3)
        {
            iTween.MoveAdd(switch3.gameObject, iTween.Hash("y", 0.25f, "time", .5f));
            hitSwitch3 = false;
        }

        if (col.tag == "Puz0/Switch4" && hitSwitch4)
        {
            player.SetParent(null);
            iTween.MoveAdd(switch4.gameObject, iTween.Hash("y", 0.25f, "time", .5f));
            hitSwitch4 = false;
        }
    }

    /// <summary>
    /// Re-activates the BlockControl game object after waitTime seconds.
    /// </summary>
    IEnumerator iStopControl(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        controlScript.gameObject.SetActive(true);
    }

    IEnumerator iSwitch1()
    {
        // Yields once, then sets the player to Idle1 and stops BlockControl from moving and
        // dragging.
        yield return new WaitForSeconds(0);
        anim.SetTrigger("Idle1");
        controlScript.canMove = false;
        controlScript.canDrag = false;

        if (controlScript.block2Rotate != null)
        {
            // Makes the block held by BlockControl kinematic so physics does not act on it while
            // the platform turns.
            controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
        }

        yield return new WaitForSeconds(0.5f);
        // After the 0.5 s pause, the player is parented to the platform so the turn carries it.
        player.SetParent(switch1.parent);

        // Toggle example: with initialRot1 = 0, the first press sets adjRot1 = -90 and targets yaw
        // 90; the next press sets 0 and turns back to yaw 0.
        if (!rotRight)
        {
            rotRight = true;
            adjRot1 = -90 * adjRot1Switch;
        }
        else
        {
            rotRight = false;
            adjRot1 = 0 * adjRot1Switch;
        }

        iTween.RotateTo(switch1.parent.gameObject, iTween.Hash("y", (initialRot1 - adjRot1), "time", 1, "easetype", "linear"));

        // The 2 s wait outlasts the 1 s rotation before control is handed back.
        yield return new WaitForSeconds(2);
        // Lets go of the block found on the rotation point, if there was one.
        if (blockRotPlaceholder != null)
            blockRotPlaceholder.SetParent(null);

        controlScript.canMove = true;
        controlScript.canDrag = true;

    }

    IEnumerator iSwitch2()
    {
        yield return new WaitForSeconds(0);

        // Later presses alternate the camera: if hitSwitch2 is false it moves to cameraPoints[0]
        // and sets the flag, and if true it moves back to cameraPoints[1] and clears it.
        if (sceneSwitchActivated)
        {
            if (!hitSwitch2)
            {
                iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[0], "time", 7, "easetype", "easeInOutQuad"));
                hitSwitch2 = true;
            }
            else
            {
                iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[1], "time", 7, "easetype", "easeInOutQuad"));
                hitSwitch2 = false;
            }
        }

        // Runs on the first press only: it marks the scene switch and moves the camera to
        // cameraPoints[1] over 7 s.
        if (!hitSwitch2 && !sceneSwitchActivated)
        {
            sceneSwitchActivated = true;
            iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[1], "time", 7, "easetype", "easeInOutQuad"));

            if (publish)
            {
                // Waits out the 7 s camera move and lowers the towers raised in Start. It then
                // sends each blocks1 entry to its point one by one, snapping its yaw first and
                // starting the next 0.5 s later, so blocks1 needs at least as many entries as
                // blocksPoints1.
                yield return new WaitForSeconds(7f);
                for (int i = 0; i < towersSecond.Length; i++)
                {
                    iTween.MoveAdd(towersSecond[i], iTween.Hash("y", -100, "time", 3));
                }

                for (int i = 0; i < blocksPoints1.Length; i++)
                {
                    iTween.RotateTo(blocks1[i].gameObject, iTween.Hash("y", blocksPoints1[i].eulerAngles.y, "time", 0));
                    iTween.MoveTo(blocks1[i].gameObject, iTween.Hash("position", blocksPoints1[i], "time", 1));
                    yield return new WaitForSeconds(0.5f);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors iSwitch1 for switch 4's platform, but the offset is 90 times adjRot2Switch. With
    /// initialRot2 = 0, the first press targets -90, or +90 after switch 3 has flipped the factor.
    /// </summary>
    IEnumerator iSwitch4()
    {
        yield return new WaitForSeconds(0);
        anim.SetTrigger("Idle1");
        controlScript.canMove = false;
        controlScript.canDrag = false;

        if (controlScript.block2Rotate != null)
        {
            controlScript.block2Rotate.GetComponent<Rigidbody>().isKinematic = true;
        }

        yield return new WaitForSeconds(0.5f);
        player.SetParent(switch4.parent);

        if (!rotRight2)
        {
            rotRight2 = true;
            adjRot2 = 90 * adjRot2Switch;
        }
        else
        {
            rotRight2 = false;
            adjRot2 = 0 * adjRot2Switch;
        }

        iTween.RotateTo(switch4.parent.gameObject, iTween.Hash("y", (initialRot2 - adjRot2), "time", 1, "easetype", "linear"));

        yield return new WaitForSeconds(2);
        // Releases the block picked up in OnTriggerEnter; blockRotPlaceholder is shared with
        // switch 1, so it holds whichever switch searched last.
        if (blockRotPlaceholder != null)
            blockRotPlaceholder.SetParent(null);

        controlScript.canMove = true;
        controlScript.canDrag = true;
    }
}
