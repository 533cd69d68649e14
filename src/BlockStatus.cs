/*
 * Holds per-block state flags that other scripts read and set; on start it caches the block
 * manager's BlockControl and records the height of the object tagged as the core block position.
 */
using UnityEngine;

public class BlockStatus : MonoBehaviour
{
    public bool isLocked;
    public bool lastConnected;
    public bool isConnected;
    public bool canRotate;
    public bool check;
    public bool canClickIn;
    public bool isDragBlock;
    public bool blockIsUp;
    public bool isRised;
    public bool towerConnected; 
    public GameObject blockManager;
    public float blockYStart;

    public bool rot_colliding;
    public bool upDown_colliding;

    BlockControl controlScript;

    void Start()
    {
        controlScript = blockManager.GetComponent<BlockControl>();
        GameObject t = GameObject.FindGameObjectWithTag("Puz0/CoreBlockPos");
        blockYStart = t.transform.position.y;
    }
}
