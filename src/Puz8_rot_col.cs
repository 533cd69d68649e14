/*
 * Tracks objects tagged Blocks/Block_Top inside this trigger: counter and colBlocks grow on enter
 * and shrink on exit.
 */
using System.Collections.Generic;
using UnityEngine;

public class Puz8_rot_col : MonoBehaviour
{
    public bool rotColliding;
    public int counter;
    public List<GameObject> colBlocks = new List<GameObject>();

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Blocks/Block_Top")
        {
            colBlocks.Add(col.gameObject);
            counter++;
            rotColliding = true;
        }
    }

    void OnTriggerStay(Collider col)
    {
        if (col.tag == "Blocks/Block_Top")
        {
            rotColliding = true;
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Blocks/Block_Top")
        {
            counter--;
            colBlocks.Remove(col.gameObject);
            // Cleared on any exit, even when other tops remain inside, until OnTriggerStay sets it
            // again.
            rotColliding = false;
        }
    }
}
