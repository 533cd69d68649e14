/*
 * In publish mode, this stages blocks dropping into place at level start. Start hides every block
 * high above the scene, snaps each one to its target yaw and turns the player toward playerPoint.
 * iSequence then moves the blocks in after 10 s while dragging is locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Puz9_Events : MonoBehaviour
{
    public Transform player;
    public Transform blockControl;
    BlockControl blockScript;
    public Transform mainCamera;
    Animator anim;
    public Transform playerPoint;
    public Transform[] cameraPoints = new Transform[2];
    public Transform[] blocks = new Transform[6];
    public List<Transform> blockPoints = new List<Transform>();

    public bool forPublish = true;

    void Start ()
    {
        blockScript = blockControl.GetComponent<BlockControl>();

        if (forPublish)
        {
            anim = player.GetComponent<Animator>();

            // Blocks start at y 300, out of view, and blocks needs at least blockPoints.Count
            // entries.
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].position = new Vector3(0,300,0);
            }

            for (int i = 0; i < blockPoints.Count; i++)
            {
                iTween.RotateTo(blocks[i].gameObject, iTween.Hash("y", blockPoints[i].eulerAngles.y, "time", 0));
            }

            // Turns the player only around y, using the player's own height so it does not tilt.
            iTween.LookTo(player.gameObject, iTween.Hash("looktarget", new Vector3(playerPoint.position.x, player.position.y, playerPoint.position.z), "time", 0, "axis", "y"));
            StartCoroutine(iSequence(10f));
        }
    }

    IEnumerator iSequence(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        blockScript.canDrag = false;
        anim.SetTrigger("Idle1");

        // Each block starts its 1 s move 0.5 s after the previous one, and dragging is restored 1
        // s after the last one starts.
        for (int i = 0; i < blockPoints.Count; i++)
        {
            iTween.MoveTo(blocks[i].gameObject, iTween.Hash("position", blockPoints[i], "time", 1));
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(1);
        blockScript.canDrag = true;
    }
}
