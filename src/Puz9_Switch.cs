/*
 * Drives a puzzle's floor switches from this object's trigger: entering a switch collider presses
 * it down 0.25 units, and exiting raises it back. Switches 1 and 4 parent the player to the switch
 * and pick up a block sitting on their rotation point. When the linked Puz0_rot_col counter reads
 * 2, they turn the switch's parent platform while player control is off. Switch 3 reverses the
 * direction switch 4 turns, and switch 2 swings the camera between two points, on its first press
 * also laying out a set of blocks. Awake must run before Start, which reads the switch transforms
 * and fPoint objects that Awake finds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class Puz9_Switch : MonoBehaviour
    {
        /// <summary>
        /// When set, the first press of switch 2 also moves blocks1 onto blocksPoints1 once the
        /// camera has arrived.
        /// </summary>
        public bool publish;

        private Transform switch1;
        private Transform switch2;
        private Transform switch3;
        private Transform switch4;
        private Transform switch5;
        private Transform switch6;
        private Transform switch7;
        private Transform switch8;
        private Transform switch9;
        private Transform player;
        private Transform mainCamera;
        private Transform blockRotPlaceholder;

        public Transform cameraPoint;
        public Transform fPointRot1;
        public Transform fPointRot2;
        public Transform control;
        public Transform[] cameraPoints = new Transform[3];
        public Transform[] blocks1 = new Transform[6];
        public Transform[] blocksPoints1 = new Transform[6];

        /// <summary>
        /// The flags for switches 1, 3 and 4 stop a repeated enter or exit from moving a switch
        /// twice; hitSwitch2 instead records which camera point switch 2 used last.
        /// </summary>
        private bool hitSwitch1,
                        hitSwitch2,
                        hitSwitch3,
                        hitSwitch4,
                        hitSwitch5,
                        hitSwitch6,
                        hitSwitch7,
                        hitSwitch8,
                        hitSwitch9;

        public GameObject rotColHelp1;
        public GameObject rotColHelp2;

        /// <summary>
        /// Holds only fPoints whose parent is tagged Blocks/Block; it is searched on each press of
        /// switch 1 or 4 for the block sitting on the rotation point.
        /// </summary>
        private List<Transform> blockfPoints = new List<Transform>();
        private GameObject[] fPointArray;
        private BlockControl controlScript;
        private BlockStatus blockStatus;
        private Puz0_rot_col rot_col_Status1;
        private Puz0_rot_col rot_col_Status2;
        public UnityEngine.UI.Image fadeInBG;

        private Animator anim;

        private float initialRot1;
        private float initialRot2;
        private float adjRot1;
        private float adjRot2;

        /// <summary>
        /// Flipped on each rotation, so presses alternate between the turned angle and the start
        /// angle.
        /// </summary>
        private bool rotRight;
        private bool rotRight2;

        /// <summary>
        /// Sign multipliers for the turn; switch 3 sets adjRot2Switch to -1, and no shown code sets
        /// it back.
        /// </summary>
        private float adjRot1Switch = 1f;
        private float adjRot2Switch = 1f;

        private bool switchOrderBroken;
        private bool sceneSwitchActivated;
        private int switchhOrderCounter = 1;

        void Awake()
        {
            switch1 = GameObject.FindGameObjectWithTag("Puz0/Switch1").transform;
            switch2 = GameObject.FindGameObjectWithTag("Puz0/Switch2").transform;
            switch3 = GameObject.FindGameObjectWithTag("Puz0/Switch3").transform;
            switch4 = GameObject.FindGameObjectWithTag("Puz0/Switch4").transform;
            player = GameObject.FindGameObjectWithTag("Player").transform.parent;


            fPointArray = GameObject.FindGameObjectsWithTag("fPoint");
        }

        void Start()
        {
            // The start yaw in degrees, as RotateTo takes it.
            initialRot1 = switch1.eulerAngles.y;
            initialRot2 = switch4.eulerAngles.y;

            // This runs in Start because fPointArray is filled in Awake; the parent tag test keeps
            // only points that belong to movable blocks.
            for (int i = 0; i < fPointArray.Length; i++)
            {
                if (fPointArray[i].transform.parent.tag == "Blocks/Block")
                {
                    blockfPoints.Add(fPointArray[i].transform);
                }
            }

            controlScript = control.GetComponent<BlockControl>();
            rot_col_Status1 = rotColHelp1.GetComponent<Puz0_rot_col>();
            rot_col_Status2 = rotColHelp2.GetComponent<Puz0_rot_col>();

            mainCamera = Camera.main.transform;
            player = GameObject.FindWithTag("Player").transform.parent;
            anim = player.GetComponent<Animator>();
        }

        void OnTriggerEnter(Collider col)
        {
            if (col.tag == "Puz0/Switch1" && !hitSwitch1)
            {
                // MoveAdd is relative, so pairing -0.25 here with +0.25 on exit keeps the switch
                // height unchanged over one press.
                iTween.MoveAdd(switch1.gameObject, iTween.Hash("y", -0.25f, "time", 0.5f));
                hitSwitch1 = true;
                // Parenting the player to the switch makes it ride the press and, because the
                // switch sits under the rotating platform, the turn as well.
                player.SetParent(switch1);
                blockRotPlaceholder = null;

                for (int i = 0; i < blockfPoints.Count; i++)
                {
                    // A block counts as on the pivot when one of its fPoints lies within 0.1 units
                    // of fPointRot1; the name test skips fPointRot1 itself, and only the first
                    // match is taken.
                    if (Vector3.Distance(blockfPoints[i].position, fPointRot1.position) < 0.1f && (blockfPoints[i].name != fPointRot1.name))
                    {
                        // Under the platform the block turns with it until iSwitch1 releases it.
                        blockfPoints[i].parent.SetParent(switch1.parent);
                        blockRotPlaceholder = blockfPoints[i].parent;
                        break;
                    }

                }

                if (rot_col_Status1.counter == 2)
                {
                    StartCoroutine("iSwitch1");
                }
                // The platform stays still, so the block on its pivot is let go at once.
                else if (blockRotPlaceholder != null)
                {
                    blockRotPlaceholder.SetParent(null);
                }

                hitSwitch1 = true;
            }


            // With no hit flag, every enter lowers switch 2 and starts iSwitch2, and every exit
            // raises it.
            if (col.tag == "Puz0/Switch2")
            {
                iTween.MoveAdd(switch2.gameObject, iTween.Hash("y", -0.25f, "time", 0.5f));
                StartCoroutine("iSwitch2");
            }

            if (col.tag == "Puz0/Switch3" && !hitSwitch3)
            {
                iTween.MoveAdd(switch3.gameObject, iTween.Hash("y", -0.25f, "time", 0.5f));

                // After this, switch 4's turned press targets initialRot2 + 90 instead of
                // initialRot2 - 90.
                if (adjRot2Switch != -1f)
                {
                    adjRot2Switch = -1f;
                }

                hitSwitch3 = true;

            }

            if (col.tag == "Puz0/Switch4" && !hitSwitch4)
            {
                iTween.MoveAdd(switch4.gameObject, iTween.Hash("y", -0.25f, "time", 0.5f));
                hitSwitch4 = true;
                player.SetParent(switch4);
                blockRotPlaceholder = null;

                for (int i = 0; i < blockfPoints.Count; i++)
                {
                    if (Vector3.Distance(blockfPoints[i].position, fPointRot2.position) < 0.1f && (blockfPoints[i].name != fPointRot2.name))
                    {
                        blockfPoints[i].parent.SetParent(switch4.parent);
                        blockRotPlaceholder = blockfPoints[i].parent;
                        break;
                    }

                }

                if (rot_col_Status2.counter == 2)
                {
                    StartCoroutine("iSwitch4");
                }
                else if (blockRotPlaceholder != null)
                {
                    blockRotPlaceholder.SetParent(null);
                }

                hitSwitch4 = true;
            }



        }

        void OnTriggerExit(Collider col)
        {
            if (col.tag == "Puz0/Switch1" && hitSwitch1)
            {
                iTween.MoveAdd(switch1.gameObject, iTween.Hash("y", 0.25f, "time", 0.5f));
                hitSwitch1 = false;
                // Detaches the player so it no longer follows the switch or the platform.
                player.SetParent(null);
            }

            if (col.tag == "Puz0/Switch2")
            {
                iTween.MoveAdd(switch2.gameObject, iTween.Hash("y", 0.25f, "time", 0.5f));
            }

            if (col.tag == "Puz0/Switch3" && hitSwitch3)
            {
                iTween.MoveAdd(switch3.gameObject, iTween.Hash("y", 0.25f, "time", 0.5f));
                hitSwitch3 = false;

            }

            if (col.tag == "Puz0/Switch4" && hitSwitch4)
            {
                iTween.MoveAdd(switch4.gameObject, iTween.Hash("y", 0.25f, "time", 0.5f));
                hitSwitch4 = false;
                player.SetParent(null);
            }

        }

        IEnumerator iStopControl(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            controlScript.gameObject.SetActive(true);

        }

        /// <summary>
        /// Triggers Idle1 and disables control, waits 0.5 s, turns the platform over 1 s, then
        /// waits 2 s before releasing the block and restoring control. With initialRot1 = 0 and
        /// adjRot1Switch = 1, the first run targets 0 - (-90) = 90 and the next targets 0, so
        /// presses alternate.
        /// </summary>
        IEnumerator iSwitch1()
        {
            yield return new WaitForSeconds(0);
            anim.SetTrigger("Idle1");
            controlScript.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.5f);
            if (!rotRight)
            {
                rotRight = true;
                adjRot1 = -90f * adjRot1Switch;
            }
            else
            {
                rotRight = false;
                adjRot1 = 0f * adjRot1Switch;
            }

            iTween.RotateTo(switch1.parent.gameObject, iTween.Hash("y", initialRot1 - adjRot1, "time", 1f, "easetype", "linear"));

            // Covers the 1 s rotation plus a margin before the block is let go and input returns.
            yield return new WaitForSeconds(2);
            // Lets go of the block picked in OnTriggerEnter, if one was near the rotation point.
            if (blockRotPlaceholder != null)
                blockRotPlaceholder.SetParent(null);
            controlScript.gameObject.SetActive(true);
        }

        /// <summary>
        /// The first press moves the camera to cameraPoints[1] and sets sceneSwitchActivated. The
        /// second press sees hitSwitch2 false, goes to cameraPoints[0] and sets it; the third
        /// returns to cameraPoints[1] and clears it, and so on.
        /// </summary>
        IEnumerator iSwitch2()
        {
            yield return new WaitForSeconds(0);

            if (sceneSwitchActivated)
            {
                if (!hitSwitch2)
                {
                    iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[0], "time", 7f, "easetype", "easeInOutQuad"));
                    hitSwitch2 = true;
                }
                else
                {
                    iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[1], "time", 7f, "easetype", "easeInOutQuad"));
                    hitSwitch2 = false;
                }
            }
            if (!hitSwitch2 && !sceneSwitchActivated)    //1st press
            {
                sceneSwitchActivated = true;
                iTween.MoveTo(mainCamera.gameObject, iTween.Hash("position", cameraPoints[1], "time", 7f, "easetype", "easeInOutQuad"));
                if (publish)
                {
                    // Waits out the 7 s camera move before placing blocks.
                    yield return new WaitForSeconds(7);
                    for (int i = 0; i < blocksPoints1.Length; i++)
                    {
                        // Each block's yaw snaps at once to its target's, then the block slides
                        // there over 2 s, with starts 0.5 s apart; blocks1 must be at least as
                        // long as blocksPoints1.
                        iTween.RotateTo(blocks1[i].gameObject, iTween.Hash("y", blocksPoints1[i].eulerAngles.y, "time", 0));
                        iTween.MoveTo(blocks1[i].gameObject, iTween.Hash("position", blocksPoints1[i], "time", 2));
                        yield return new WaitForSeconds(0.5f);
                    }
                }
            }
        }


        /// <summary>
        /// Mirrors iSwitch1 with the opposite sign: with initialRot2 = 0 the turned press targets
        /// -90, or +90 once switch 3 has set adjRot2Switch to -1.
        /// </summary>
        IEnumerator iSwitch4()
        {
            yield return new WaitForSeconds(0);
            anim.SetTrigger("Idle1");
            controlScript.gameObject.SetActive(false);

            yield return new WaitForSeconds(0.5f);
            if (!rotRight2)
            {
                rotRight2 = true;
                adjRot2 = 90f * adjRot2Switch;
            }
            else
            {
                rotRight2 = false;
                adjRot2 = 0f * adjRot2Switch;
            }

            iTween.RotateTo(switch4.parent.gameObject, iTween.Hash("y", initialRot2 - adjRot2, "time", 1f, "easetype", "linear"));

            yield return new WaitForSeconds(2);
            if (blockRotPlaceholder != null)
                blockRotPlaceholder.SetParent(null);
            controlScript.gameObject.SetActive(true);
        }

    }
