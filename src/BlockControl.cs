/*
 * Runs a touch-driven block puzzle. The player drags blocks so that their snap points (fPoint)
 * join those of blocks already connected, taps them, or long-taps them, and a character walks
 * along the path points of connected blocks to the tapped spot. IT_Gesture callbacks drive
 * everything. A drag moves an unlocked block by setting its Rigidbody velocity, and snaps it into
 * a socket when a matching point comes close. A multi-tap on a connected block projects the touch
 * onto the path and starts a route search, and a long tap detaches the block at the end of a
 * chain. The route search builds branching candidate routes through movablePoints and keeps the
 * one ending nearest the touch, then a chain of iTween completion callbacks walks the player along
 * it. Block state lives in each block's BlockStatus, and movablePoints must be rebuilt with
 * AddMovablePts after a connection changes and before a route is searched.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Expects a scene with one object tagged Player that carries a Player component, and objects
/// tagged PathPoint and fPoint. This object needs a Puz1_Events and at least two AudioSource
/// components. pointShadow, player and both button toggles must be assigned before Start runs.
/// </summary>
public class BlockControl : MonoBehaviour {

    //___GETTING PLAYER AND PATH POSITIONS

    //All path positions have tag "PathPoint"

    //All fPoint positions have tag "fPoint"

    //___


    #region Variables
    private bool publish;

    /// <summary>
    /// Wraps one route so that a list of routes can be kept as a serializable field. Each listEntry
    /// is a chain of transforms that starts with the player.
    /// </summary>
    [Serializable()]
    public class listPathWrap {
        public List<Transform> listEntry = new List<Transform>(0);
    }
    /// <summary>
    /// blockDisconnectEvent fires after a long tap detaches a block. noListPathsUI fires after each
    /// full route search, once noListPaths holds the number of candidate routes.
    /// </summary>
    public UnityEvent blockDisconnectEvent, noListPathsUI, blockHitCircle;

    GameObject[] allPointsBuiltIn;
    GameObject[] allPointsEndBuiltIn;
    GameObject[] fPointsBuiltIn;
    /// <summary>
    /// Every active object tagged PathPoint, gathered in Start. AddMovablePts filters it into
    /// movablePoints each time the connections may have changed.
    /// </summary>
    public List<GameObject> allPoints = new List<GameObject>();

    List<GameObject> allPointsEnd = new List<GameObject>();
    /// <summary>
    /// Path points that are active and whose block (the point's grandparent) is connected.
    /// ClosestPointonPath and PathFromPlayer search only these.
    /// </summary>
    public List<Transform> movablePoints = new List<Transform>();
    /// <summary>
    /// Snap points that a dragged block can attach to. The list starts with every fPoint-tagged
    /// object, gains a block's own fPoint children when that block locks in, and loses entries at a
    /// block's position when that block is detached.
    /// </summary>
    List<GameObject> fPoints = new List<GameObject>();
    /// <summary>
    /// The route being walked. Entry 0 is the player transform and later entries are path points;
    /// playerPosIndex marks how far along the player is.
    /// </summary>
    public List<Transform> pathList = new List<Transform>();
    List<Transform> fPointLast = new List<Transform>(); //The last part of the path for connections. Used for path finding
    /// <summary>
    /// Candidate routes built by PathFromPlayer. It reads listPathAll[0] first, so the list must
    /// hold one wrapper when a search begins. Each full search ends by clearing it back to one
    /// empty wrapper.
    /// </summary>
    public List<listPathWrap> listPathAll = new List<listPathWrap>(1);
    public List<listPathWrap> listPathAllCopy = new List<listPathWrap>(1);
    public List<Transform> movablePointsRefined = new List<Transform>(); //Recreation of movablePoints for algorithm
    /// <summary>
    /// closestEndPointIndex and closestEndPointDist are scratch lists for picking the winning
    /// route. Slot 0 of the index list ends up holding the winner, and both lists are cleared after
    /// each search.
    /// </summary>
    List<int> closestEndPointIndex = new List<int>(); //Checks for end point's index in listPaths
    List<float> closestEndPointDist = new List<float>();
    /// <summary>
    /// A copy of a route as it stood at the start of an extension step. It is used as the base of
    /// each new branch split off in that step.
    /// </summary>
    List<Transform> pathListVar = new List<Transform>();
    public List<List<Transform>> matrix = new List<List<Transform>>();
    /// <summary>
    /// A dragged block's snap point can connect only when its rounded y rotation is a multiple of
    /// this value. With 90, the angles 0, 90, 180 and 270 pass; with 120, the angles 0, 120 and 240
    /// pass.
    /// </summary>
    public int moduloRot = 90; //90 for puzzle one, 120 for puzzle two
    bool notInList = true; //Used to check if the player's position has already been added to listPaths

    AudioSource audioS_player, audioS_effects;
    AudioSource[] audioS;
    public AudioClip puzRun, puzClimb, blockLink, blockUnlock, blockRotate, blockUpDown, effectNo, effectPlayerTouch;
    /// <summary>
    /// Blocks connected through the normal (non-layer-9) snap branch, in connection order. After a
    /// detach, the last remaining entry is marked lastConnected again.
    /// </summary>
    List<Transform> dragBlockConnected = new List<Transform>();
    Transform startPoint, closestP1, currentPoint;
    /// <summary>
    /// PathFromPlayer cuts every candidate route right after its first point lying at either of
    /// these two positions.
    /// </summary>
    Vector3 closestPoint1 = Vector3.zero, //A position for use in finding the player's position in the closestEndPointC array list
    closestPoint2 = Vector3.zero; //A position for use in finding the player's position

    UI_Block_r block_r, block_u;

    /// <summary>
    /// The block the player stands on. It is set to the grandparent of the nearest path point on
    /// each tap, or to that of the last waypoint when a walk stops short. OnLongTap refuses to
    /// detach this block.
    /// </summary>
    public Transform playerParent;
    public Camera UI_Camera;
    public int noListPaths;
    public bool climbing;
    /// <summary>
    /// The largest vertical gap allowed between two consecutive route points in CheckRulesBool.
    /// </summary>
    public float maxPtHeight = 0.5f;
    /// <summary>
    /// The distance within which a dragged block's fPoint snaps to another fPoint. It is also the
    /// distance beyond which a snapped block is lifted out of its socket's hierarchy.
    /// </summary>
    public float dist2Snap = 2;
    public float playerSpeed;
    public GameObject pointShadow;

    IRageSpline ragePointShadow;
    Transform hitBlockCircle;
    bool startClimb = false;
    Transform dragBlock;
    public Transform player;
    int animRandomValue;
    public float speed = 15f, maxSpeed = 20f;
    Animator anim;
    public bool canMove = true;

    bool playerJumping;
    Transform closestPoint;
    Transform closestPoint1_trans; // A transform for use in finding the player's position
    Vector3 closestPointToPath;
    public Transform touchHitPos, touchClosestPath;
    Plane blockPlane;
    public float maxPtZ, maxPtX, maxPtDist;
    float distToPlayer1, distToPlayer2;
    Vector3 finalPoint;
    Vector2 screenHitObjPos;
    public float blockUIoffset, blockUIupVal;
    public bool blockColliding = false, blockColRot = false, blockColUpDown = false;
    /// <summary>
    /// notGetToTouch is true when the end of the chosen route cannot step onto the touched spot, so
    /// the walk stops at the last waypoint. checkBool holds the result of the latest CheckRulesBool
    /// call and is read right after each call.
    /// </summary>
    bool notGetToTouch, checkBool = true, pathBasedPath = true;
    public bool dragging, canDrag = true;
    /// <summary>
    /// Index into pathList of the waypoint the player is heading to or has reached. Each search
    /// resets it to 0, the player's own entry.
    /// </summary>
    int playerPosIndex = 0;
    int firstPointIndex, secondPointIndex, currentIndex;

    Quaternion originalRotation;
    float startAngle;
    Collider hitColTrans;
    Transform rotateObj1, rotateObj2, curRotateObj;
    float angle1;
    public BlockStatus rotateObj1BlockStatus;
    Player playerStatus;
    
    public BlockRotationStatus rotateObj1RotationStatus;
    public Camera cameraM;
    float firstIndexLast, secondIndexLast;
    Vector3 hitPos, hit2drag;
    float hit2plane;
    Vector3 projectHit;
    /// <summary>
    /// shortMove makes the next MoveToWaypoint go straight to finalPoint. stepOut marks that one of
    /// a locked block's fPoints already sits on a known fPoint, so that point is not added twice.
    /// </summary>
    bool shortMove = false, stepOut = false;
    Vector3 dragBlockStartPos, startHit;
    float dragAngle, testang1;
    Vector2 dragPosNew, zoomPoint;
    string PuzName;
    Puz1_Events PuzEvent;
    bool RotDial1, RotDial2;
    public RectTransform blockRotateTog, blockUpDownTog;
    public Transform block2Rotate;
    bool blockTouched = false, firstTouched = false;
    /// <summary>
    /// isMoving is set when a walk leg starts and cleared when the walk finishes or stops short.
    /// Long-tap detaching is refused while it is set.
    /// </summary>
    public bool disableTouch = false, blockUp, isMoving;
    int fingerID;

    #endregion

    //TOUCH MANAGEMENT

    void OnEnable() {
        // Each handler added here is removed in OnDisable, so a disabled controller gets no
        // gestures and re-enabling it does not register a handler twice.
        IT_Gesture.onMultiTapE += OnMultiTap;
        IT_Gesture.onLongTapE += OnLongTap;

        IT_Gesture.onDraggingStartE += OnDraggingStart;
        IT_Gesture.onDraggingE += OnDragging;
        IT_Gesture.onDraggingEndE += OnDraggingEnd;
    }
    //Unregister events on disable
    void OnDisable() {
        IT_Gesture.onMultiTapE -= OnMultiTap;
        IT_Gesture.onLongTapE -= OnLongTap;

        IT_Gesture.onDraggingStartE -= OnDraggingStart;
        IT_Gesture.onDraggingE -= OnDragging;
        IT_Gesture.onDraggingEndE -= OnDraggingEnd;
    }

    void Awake() {
        // pointShadow must carry a RageSpline component; UpdateRageColor fades the marker through
        // this reference.
        ragePointShadow = pointShadow.GetComponent(typeof(RageSpline)) as IRageSpline;
    }

    void Start () {
        // CheckRulesBool uses this Player component's playerParent when a step starts at the
        // player.
        playerStatus = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        audioS = GetComponents<AudioSource>();
        // The first AudioSource on this object plays the running and climbing loops; the second
        // plays one-shot effects.
        audioS_player = audioS[0];
        audioS_effects = audioS[1];

        pointShadow.SetActive(false);

        anim = player.GetComponent<Animator>();

        // Path and snap points are gathered once, by tag, from the objects active at Start.
        allPointsBuiltIn = GameObject.FindGameObjectsWithTag("PathPoint");
        allPoints = allPointsBuiltIn.ToList();
        fPointsBuiltIn = GameObject.FindGameObjectsWithTag("fPoint");
        fPoints = fPointsBuiltIn.ToList();
        cameraM = Camera.main;
        for (int a = 0; a < allPointsEnd.Count; a++) {
            allPoints.Add(allPointsEnd[a]);
        }
        PuzEvent = GetComponent<Puz1_Events>();
        // The rotate and up/down buttons stay hidden until a tap or drag on a free block calls
        // RotUpDownPos.
        blockRotateTog.gameObject.SetActive(false);
        blockUpDownTog.gameObject.SetActive(false);
        block_r = blockRotateTog.GetComponent<UI_Block_r>();
        block_u = blockUpDownTog.GetComponent<UI_Block_r>();
        // Builds the first movablePoints from the blocks already connected at start.
        AddMovablePts();
    }
    

    void OnDraggingStart(DragInfo dragInfo)
    {
        // A drag begins only when the first ray hits an object tagged Blocks/Block. Other hits
        // leave dragging as it was, and a hit without a collider clears it.
        if(canDrag)
        {
            //Sets position of object when touch first detected.
            Ray ray = Camera.main.ScreenPointToRay(dragInfo.pos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, Mathf.Infinity))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.transform.tag == "Blocks/Block")
                    {
                        screenHitObjPos = cameraM.WorldToScreenPoint(hit.point); //object's screen space
                        dragBlock = hit.collider.transform;
                        BlockStatus blockStat = dragBlock.GetComponent<BlockStatus>();
                        blockStat.isDragBlock = true;

                        // hitPos, startHit and dragBlockStartPos together let ObjToTouch keep the
                        // grabbed point, rather than the block's pivot, under the finger.
                        hitPos = hit.point; //space between object and touch position
                        startHit = hit.point; //save first point of touch for use when locked and checking plane
                        dragBlockStartPos = dragBlock.position;
                        
                        // A locked block stays kinematic, and ObjToTouch skips locked blocks, so a
                        // snapped block is not pulled along by dragging.
                        if (!blockStat.isLocked)
                        {
                            dragBlock.GetComponent<Rigidbody>().isKinematic = false;
                        }
                        dragging = true;

                    }

                }
                else
                {
                    dragging = false;
                }
            }
        }
    }

    void OnDragging(DragInfo dragInfo)
    {
        // Each drag update is ignored unless OnDraggingStart found a block and canDrag still
        // holds.
        if (canDrag && dragging)
        {
            ObjToTouch(dragInfo);
        }
    }

    /// <summary>
    /// Shows the rotate and up/down buttons beside the block and records the block in block2Rotate
    /// as the target of RotateBlock and MoveUpDownBlock. blockColRot and blockColUpDown copy the
    /// block's collision flags for those handlers.
    /// </summary>
    void RotUpDownPos(Transform block)
    {
        blockColliding = block.GetComponent<BlockStatus>().rot_colliding;
        if (block.GetComponent<BlockStatus>().rot_colliding)
        {
            blockColRot = true;
        }
        else
        {
            blockColRot = false;
        }

        if (block.GetComponent<BlockStatus>().upDown_colliding)
        {
            blockColUpDown = true;
        }
        else
        {
            blockColUpDown = false;
        }
        blockRotateTog.gameObject.SetActive(true);
        blockUpDownTog.gameObject.SetActive(true);
        block2Rotate = block;
        Vector3 uiOffSetPos = block.position;
        uiOffSetPos.y = uiOffSetPos.y + blockUIoffset; //Make the UI appear over the block
        Vector2 uiVector = Camera.main.WorldToScreenPoint(uiOffSetPos);
        // The two buttons straddle the point above the block by one twenty-fifth of the screen
        // width each. On a 1000-pixel-wide screen, the rotate button sits 40 pixels left of that
        // point and the up/down button 40 pixels right of it.
        uiVector.x = uiVector.x - Screen.width / 25f;
        Canvas elementCanvas = blockRotateTog.root.GetComponent<Canvas>();
        Vector2 localCanvasPos;
        // Each screen position is mapped into the button's root canvas through UI_Camera, then
        // converted back to world space to place the RectTransform.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(elementCanvas.transform as RectTransform, uiVector, UI_Camera, out localCanvasPos);
        blockRotateTog.position = elementCanvas.transform.TransformPoint(localCanvasPos);
        uiVector.x = uiVector.x + 2 * (Screen.width / 25f);
        elementCanvas = blockUpDownTog.root.GetComponent<Canvas>();
        RectTransformUtility.ScreenPointToLocalPointInRectangle(elementCanvas.transform as RectTransform, uiVector, UI_Camera, out localCanvasPos);
        blockUpDownTog.position = elementCanvas.transform.TransformPoint(localCanvasPos);
        block_r.iButtonSetVis();
        block_u.iButtonSetVis();
    }

    /// <summary>
    /// Moves the dragged block toward the finger by setting its Rigidbody velocity. On the same
    /// frame, it checks whether one of the block's fPoint children is close enough to a connected
    /// block's fPoint to snap in.
    /// </summary>
    void ObjToTouch(DragInfo dragInfo)
    {
        //Creates a ray to the touch position in worldspace for use with the raycast method

        Ray ray = cameraM.ScreenPointToRay(dragInfo.pos);

        if (dragging)
        {
            float distance;

            //Sets the block's depth position based on its rotation around the y axis.

            Plane Zplane = new Plane(-Vector3.up, new Vector3(0, 0, 0)); //Use y plane
            Plane Xplane = new Plane(-Vector3.forward, new Vector3(0, 0, 0)); //Use x plane

            // zeroVect is minus the block's displacement since the drag began, so startHit -
            // zeroVect is where the originally grabbed point is now. For example, a block moved 1
            // unit along x turns a grab at (2,0,3) into (3,0,3).
            Vector3 zeroVect = dragBlockStartPos - dragBlock.position;

            if (testang1 > 0 && testang1 < 90)
            { //Z Axis
                blockPlane = Zplane;
            }

            if (testang1 > -90 && testang1 < 0)
            { //X Axis
                blockPlane = Xplane;
            }

            if (testang1 > -180 && testang1 < -90)
            { //Z Axis
                blockPlane = Zplane;
            }

            if (testang1 > 90 && testang1 < 180)
            { //X Axis
                blockPlane = Xplane;
            }

            // Dragging works in the horizontal plane through the world origin. The projected
            // points below both lie at y = 0, so the velocity set for the block has no vertical
            // part.
            blockPlane = Zplane; // Default plane

            //Works out where the offset is from the touch position to the objects new position to maintain object position when touched anywhere

            screenHitObjPos = cameraM.WorldToScreenPoint(startHit - zeroVect);

            // The grabbed point is taken to screen space and cast back onto that plane, which
            // gives projectHit.
            Ray rayProject = cameraM.ScreenPointToRay(screenHitObjPos); // Ray for use with projected  mouse position onto object's y plane

            if (blockPlane.Raycast(rayProject, out distance))
            { //Changes depth position lock based on plane
                projectHit = rayProject.GetPoint(distance);
            }
            // hit2drag is the offset from the projected grab point to the pivot. Subtracting it
            // from the pivot gives hitPos, the grab point on the plane.
            hit2drag = dragBlock.position - projectHit;

            BlockStatus blockStat = dragBlock.GetComponent<BlockStatus>();

            if (!blockStat.isLocked) //Is touchable before being locked into plane.
            {
                hitPos = dragBlock.position - hit2drag;
                if (blockPlane.Raycast(ray, out distance))
                {//Changes depth position lock based on plane
                    Vector3 touchPathPosition = ray.GetPoint(distance);
                    // Velocity is proportional to the gap between the finger and the grab point
                    // and is capped at maxSpeed. With speed 15, a 2-unit gap gives 30, which is
                    // scaled by 20/30 to exactly 20 with the default maxSpeed.
                    Vector3 targetVelocity = (touchPathPosition - hitPos) * speed;
                    if (targetVelocity.magnitude > maxSpeed)
                    {
                        targetVelocity *= maxSpeed / targetVelocity.magnitude;
                    }
                    dragBlock.GetComponent<Rigidbody>().velocity = targetVelocity;

                    // UI Button position updates to block when dragging
                    if (blockStat.blockIsUp)
                    {
                        blockUp = true;
                    }
                    else
                    {
                        blockUp = false;
                    }
                    // The buttons are moved above the block on every drag frame.
                    RotUpDownPos(dragBlock);
                    
                    // Only direct children tagged fPoint count as the dragged block's snap points.
                    List<Transform> dragBlockPts = new List<Transform>();
                    foreach(Transform child in dragBlock)
                    {
                        if(child.gameObject.tag == "fPoint")
                        {
                            dragBlockPts.Add(child.transform);
                        }
                    }
                    float distFPoint = 100;
                    float distFPointLast = 100;
                    Transform fPointLastCon=null;
                    // For each snap point on a connected block, fPointLastCon becomes any of the
                    // dragged block's snap points that has a different name, lies within dist2Snap
                    // and faces an allowed angle. distFPointLast keeps that distance. It starts at
                    // 100, so with no match there is no snap.
                    for (int a = 0; a < fPoints.Count; a++) //fPoints are the starting point from the block, then the end of the path after that.
                    {
                        BlockStatus status = fPoints[a].transform.parent.GetComponent<BlockStatus>();
                        if (status.isConnected)
                        {
                            for (int f = 0; f < dragBlockPts.Count; f++)
                            {
                                if (dragBlockPts[f].name != fPoints[a].name)
                                {
                                    distFPoint = Vector3.Distance(fPoints[a].transform.position, dragBlockPts[f].transform.position); //Finds any end points comparing to any start points

                                    if (distFPoint < dist2Snap)
                                    {
                                        // Example: a y angle of 179.6 rounds to 180, and 180 % 90
                                        // is 0, so that point may connect. An angle of 135 gives
                                        // 135 % 90 = 45, so that point may not.
                                        if (Mathf.Round(dragBlockPts[f].transform.eulerAngles.y) % moduloRot == 0) //If the rotation in this direction, the block can connect
                                        {
                                            distFPointLast = distFPoint;
                                            fPointLastCon = dragBlockPts[f].transform;
                                        }
                                    }
                                }
                            }
                        }
                        // Snapping needs a match in range and a block whose canRotate is false;
                        // only a layer-9 snap sets canRotate.
                        if (distFPointLast < dist2Snap && !blockStat.canRotate)
                        {
                            // Both snap branches require check to be false and canClickIn to be
                            // true. check is set as soon as a snap happens, so the block snaps
                            // into only one socket until it is pulled clear or detached.
                            if (dragBlock.gameObject.layer == 9 && status.isConnected && !blockStat.check && blockStat.canClickIn) //Tower Path
                            {
                                fPointLast.Add(fPoints[a].transform);
                                
                                // The block becomes a child of the target block, is locked and
                                // made kinematic, and the target is locked too. Unless the target
                                // is tagged Tower, the target stops being the last connected
                                // block, so only the newest block in a chain can be detached.
                                dragBlock.SetParent(fPoints[a].transform.parent);
                                blockStat.isLocked = true;

                                blockStat.check = true;
                                blockStat.isConnected = true;
                                blockStat.lastConnected = true;

                                if (status.gameObject.tag == "Tower")
                                {
                                    blockStat.towerConnected = true;
                                }
                                //Sets the connected Tower Block so that it is not the last connected block, allowing for rotation with its socket.
                                
                                if (!blockStat.towerConnected)
                                {
                                    status.lastConnected = false;

                                }
                                
                                status.isLocked = true;
                                blockRotateTog.gameObject.SetActive(false);
                                blockUpDownTog.gameObject.SetActive(false);
                                dragBlock.GetComponent<Rigidbody>().isKinematic = true;
                                Vector3 difference2 = dragBlock.position - fPointLastCon.position; //Offset
                                // The tween places the block so that its matching snap point lands
                                // on the target. The pivot goes to the target point plus the
                                // pivot's offset from that snap point: a snap point 1 unit in
                                // front of the pivot leaves the pivot 1 unit behind the target.
                                iTween.MoveTo(dragBlock.gameObject, iTween.Hash("position", (fPoints[a].transform.position+difference2), "time", 0.2f, "easetype", "linear"));
                                blockStat.canRotate = true;

                            }

                            else if (status.isConnected && !blockStat.check && blockStat.canClickIn) //Normal Path
                            {
                                // This branch locks the block the same way as the layer-9 branch.
                                // It also disables the block's own colliders, records the block in
                                // dragBlockConnected and plays the link sound, but it does not set
                                // canRotate.
                                fPointLast.Add(fPoints[a].transform);

                                foreach (Collider c in dragBlock.GetComponents<Collider>()) {
                                    c.enabled = false; //Disable previous block's colliders so that raycast doesn't hit them.
                                }
                                
                                dragBlock.SetParent(fPoints[a].transform.parent);
                                blockStat.isLocked = true;

                                blockStat.check = true;
                                blockStat.lastConnected = true;
                                if (status.gameObject.tag == "Tower")
                                {
                                    blockStat.towerConnected = true;
                                }
                                dragBlockConnected.Add(dragBlock);
                                //Sets the connected block so that it is not the last connected block, allowing for rotation with its socket.

                                if (!blockStat.towerConnected)
                                {
                                    status.lastConnected = false;

                                }
                                blockStat.isConnected = true;

                                status.isLocked = true;
                                blockRotateTog.gameObject.SetActive(false);
                                blockUpDownTog.gameObject.SetActive(false);
                                dragBlock.GetComponent<Rigidbody>().isKinematic = true;
                                Vector3 difference = dragBlock.position - fPointLastCon.position; //Offset
                                iTween.MoveTo(dragBlock.gameObject, iTween.Hash("position", (fPoints[a].transform.position + difference), "time", 0.2f, "easetype", "linear"));
                                audioS_effects.PlayOneShot(blockLink, 0.6f);
                            }

                            // Once the block is locked, each of its fPoint children is added to
                            // fPoints unless some known fPoint sits at exactly its position. This
                            // lets the next block snap onto this one; stepOut is cleared after the
                            // pass.
                            if (!stepOut)
                            {
                                if (blockStat.isLocked)
                                {
                                    foreach (Transform fPCheck in dragBlock)
                                    {
                                        if (fPCheck.gameObject.tag == "fPoint")
                                        {
                                            
                                            for (int f = 0; f < fPoints.Count; f++)
                                            {
                                                if (fPCheck.transform.position == fPoints[f].transform.position)
                                                {
                                                    stepOut = true;
                                                }
                                            }
                                            if (!stepOut)
                                            {
                                                fPoints.Add(fPCheck.gameObject); //fPoints list is updated with a new start position from the block
                                                
                                            }
                                        }
                                    }
                                }
                            }
                            stepOut = false;
                        }
                    }



                    // canClickIn is false after a detach. It returns only on a drag frame where
                    // distFPointLast exceeds 2, for example when no eligible snap point is in
                    // range and the distance stays at 100. This keeps a freshly detached block
                    // from snapping straight back.
                    if (distFPointLast > 2f) //The distance must be greater than the connect distance in order to connect again
                    {
                        blockStat.canClickIn = true; //Allows the block to connect again in a different position
                    }

                    if (blockStat.check)
                    {
                        // Looks among the children of the socket block for the last one tagged
                        // fPoint or fPointStart. If the dragged block is more than dist2Snap from
                        // it, check is cleared and the block moves up to the socket block's
                        // parent.
                        Transform fPPrevious = null;
                        foreach (Transform parent in dragBlock.parent)
                        {
                            if (parent.gameObject.tag == "fPoint" || parent.gameObject.tag == "fPointStart"){ //Find start point on socket
                                fPPrevious = parent;
                            }
                            
                        }
                        if ((fPPrevious != null) && (Vector3.Distance(fPPrevious.position, dragBlock.position) > dist2Snap) )
                        {
                            blockStat.check = false;
                            stepOut = false;

                            fPPrevious = null;
                            dragBlock.SetParent(dragBlock.parent.parent);
                        }
                    }
                }
            }
        }
    }

    void OnDraggingEnd(DragInfo dragInfo)
    {
        if (dragging)
        {
            // Ends a drag. The block goes back to kinematic, dragBlock is released, and
            // movablePoints is rebuilt so the path points of a block that just connected become
            // walkable.
            BlockStatus blockStat = dragBlock.GetComponent<BlockStatus>();
            blockStat.isDragBlock = false;
            dragBlock.GetComponent<Rigidbody>().isKinematic = true;
            dragBlock = null;
            AddMovablePts();
            firstTouched = false;
        }
        dragging = false;
    }

    public void RotateBlock()
    {
        // Turns block2Rotate a further 90 degrees about y over half a second, unless its
        // BlockStatus reports rot_colliding. FinishUIBlock then places the buttons again at the
        // new pose.
        blockColRot = block2Rotate.GetComponent<BlockStatus>().rot_colliding; //Update to check if blocked
        if (!blockColRot)
        {
            iTween.RotateAdd(block2Rotate.gameObject, iTween.Hash("y", 90, "time", .5f, "easetype", "spring", "oncomplete", "FinishUIBlock", "oncompletetarget", this.gameObject));
            audioS_effects.PlayOneShot(blockRotate, 0.6f);
        }
    }

    public void FinishUIBlock()
    {
        RotUpDownPos(block2Rotate);

    }

    public void MoveUpDownBlock()
    {
        // Toggles block2Rotate between blockYStart and blockYStart + blockUIupVal and flips
        // blockIsUp. It checks blockColUpDown as last set by RotUpDownPos, and each move calls
        // FinishUIBlock when done.
        if (!blockColUpDown)
        {
            BlockStatus blockStat = block2Rotate.GetComponent<BlockStatus>();
            audioS_effects.PlayOneShot(blockUpDown, 0.6f);
            if (!blockStat.blockIsUp)
            {
                iTween.MoveTo(block2Rotate.gameObject, iTween.Hash("y", blockStat.blockYStart + blockUIupVal, "time", .5f, "easetype", "spring", "oncomplete", "FinishUIBlock", "oncompletetarget", this.gameObject));
                blockStat.blockIsUp = true;
            }
            else
            {
                iTween.MoveTo(block2Rotate.gameObject, iTween.Hash("y", blockStat.blockYStart, "time", .5f, "easetype", "spring", "oncomplete", "FinishUIBlock", "oncompletetarget", this.gameObject));
                blockStat.blockIsUp = false;
            }
        }
    }
    void UpdateRageColor(Color rageColor) {
        // The iTween.ValueTo in OnMultiTap calls this with each interpolated colour, so the
        // marker's fill alpha runs from 1 to 0 and its mesh is rebuilt at every step.
        ragePointShadow.SetFillColor1(rageColor);
        ragePointShadow.RefreshMesh(true, true, false);
    }

    bool IsPointerOverUIObject()
    {
        // Casts against the UI at Input.mousePosition rather than at the tap position, and reports
        // true when any element is hit.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    void OnMultiTap(Tap tap)
    {
        // Taps over UI, taps while canMove is false, and taps that hit nothing do nothing. Any
        // other hit first hides the block buttons.
        if (!IsPointerOverUIObject())
        {
            if (canMove)
            {
                Ray ray = Camera.main.ScreenPointToRay(tap.pos);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, Mathf.Infinity))
                {
                    blockRotateTog.gameObject.SetActive(false);
                    blockUpDownTog.gameObject.SetActive(false);
                    BlockStatus blockStat = null;
                    if (hit.collider != null)
                    {

                        // A hit on a block top or on layer 8 resolves to the parent block; a hit
                        // on the block body resolves to the block itself.
                        if (hit.collider.transform.tag == "Blocks/Block_Top" || hit.collider.transform.tag == "Blocks/Block" || hit.collider.gameObject.layer == 8)
                        {
                            if (hit.collider.transform.tag == "Blocks/Block_Top" || hit.collider.gameObject.layer == 8)
                            {
                                blockStat = hit.collider.transform.parent.GetComponent<BlockStatus>();
                                block2Rotate = hit.collider.transform.parent;
                            }
                            else if (hit.collider.transform.tag == "Blocks/Block")
                            {
                                blockStat = hit.collider.transform.GetComponent<BlockStatus>();
                                block2Rotate = hit.collider.transform;
                            }

                            // A tap on a connected block starts a walk; a tap on a free block
                            // instead shows the rotate and up/down buttons.
                            if (blockStat.isConnected) //blockStat.isConnected for blocks inserted into sockets.
                            {
                                //Sound played when player touches connected block
                                if (pathBasedPath)
                                {
                                    audioS_effects.PlayOneShot(effectPlayerTouch, 0.5f);
                                    touchHitPos.position = hit.point;
                                    // movablePoints is refreshed so it matches the current
                                    // connections. ClosestPointonPath then sets finalPoint and
                                    // starts the route search and the walk.
                                    AddMovablePts();
                                    ClosestPointonPath();

                                    pointShadow.SetActive(true);

                                    RaycastHit slopeHit;
                                    // A ray from finalPoint toward the nearest point on the hit
                                    // collider's bounds finds the surface under the marker. On a
                                    // block top, the marker is turned to face along that surface's
                                    // normal.
                                    Vector3 hitPos = hit.collider.ClosestPointOnBounds(finalPoint);
                                    Vector3 touchDir = hitPos - finalPoint;

                                    if (Physics.Raycast(finalPoint, touchDir, out slopeHit, 100f))
                                    {
                                        if (hit.collider.transform.tag == "Blocks/Block_Top")
                                        {
                                            Quaternion rot = Quaternion.LookRotation(slopeHit.normal);
                                            pointShadow.transform.rotation = rot;
                                        }
                                    }

                                    pointShadow.transform.position = finalPoint;

                                    // A marker with no x tilt is pushed 0.2 units along its own
                                    // forward axis.
                                    if (Mathf.RoundToInt(pointShadow.transform.rotation.eulerAngles.x) == 0) //Prevent shadow from going inside slopes when angle is zero
                                    {
                                        pointShadow.transform.position += pointShadow.transform.forward * 0.2f;
                                    }

                                    if(hit.collider.gameObject.layer == 8) //If climbing and is block top
                                    {
                                        // With time 0, the 0.3-unit world-space lift on layer 8
                                        // happens at once.
                                        iTween.MoveAdd(pointShadow, iTween.Hash("y", 0.3f, "time", 0f, "space", "world"));
                                    }

                                    // Fades the marker from opaque white to transparent over 2
                                    // seconds through UpdateRageColor.
                                    iTween.ValueTo(pointShadow, iTween.Hash("from", new Color(1, 1, 1, 1), "to", new Color(1, 1, 1, 0), "time", 2f, "easetype", "linear", "onupdate", "UpdateRageColor", "onupdatetarget", this.gameObject));
                                }
                            }
                            else
                            {

                                // blockColliding and blockUp copy the tapped block's flags for the
                                // buttons shown next.
                                if (blockStat.rot_colliding)
                                {
                                    blockColliding = true;
                                }
                                else
                                {
                                    blockColliding = false;
                                }

                                if (blockStat.blockIsUp)
                                {
                                    blockUp = true;
                                }
                                else
                                {
                                    blockUp = false;
                                }

                                RotUpDownPos(block2Rotate);
                            }

                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Detaches a connected block by a long tap on its top. The block must be the last in its chain
    /// and not the block the player stands on, and the player must not be walking. Every refused
    /// case plays effectNo.
    /// </summary>
    void OnLongTap(Tap tap)
    {
        Ray ray = Camera.main.ScreenPointToRay(tap.pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            if (hit.collider != null)
            {
                if (!isMoving)
                {
                    if (hit.collider.transform.tag == "Blocks/Block_Top")
                    {
                        //Disconnect Connected Blocks
                        BlockStatus blockStat = hit.collider.transform.parent.GetComponent<BlockStatus>();

                        if (hit.collider.transform.parent != playerParent && hit.collider.transform.parent.tag == "Blocks/Block") //Disconnect long tap block top
                        {
                            // Only a block with both isConnected and lastConnected can come off;
                            // RotUpDownPos shows its buttons at once.
                            if (blockStat.isConnected && blockStat.lastConnected)
                            {
                                RotUpDownPos(hit.collider.transform.parent);
                                // The colliders turned off when the block snapped in are turned
                                // back on. Every BlockStatus flag set by snapping is reset,
                                // including canClickIn, so the block will not snap again before
                                // being dragged clear.
                                foreach (Collider c in hit.collider.transform.parent.GetComponents<Collider>()) {
                                    c.enabled = true; //Change back to default circumstance
                                }
                                dragBlockConnected.Remove(hit.collider.transform.parent);
                                blockStat.canRotate = false;
                                blockStat.lastConnected = false;
                                blockStat.isConnected = false;
                                blockStat.isLocked = false;
                                blockStat.canClickIn = false;
                                blockStat.towerConnected = false;
                                blockStat.check = false;
                                blockDisconnectEvent.Invoke();
                                // SetParent(null) moves the block to the scene root, out of its
                                // socket block's hierarchy.
                                hit.collider.transform.parent.SetParent(null);
                                audioS_effects.PlayOneShot(blockUnlock, 0.6f);

                                // The newest block still in dragBlockConnected becomes the
                                // detachable end of the chain.
                                if (dragBlockConnected.Count > 0)
                                {
                                    BlockStatus blockStatEnd = dragBlockConnected[dragBlockConnected.Count - 1].GetComponent<BlockStatus>(); //New last connected block
                                    blockStatEnd.lastConnected = true;
                                }

                                hit.collider.transform.parent.GetComponent<Rigidbody>().isKinematic = true;
                                // Snap points sitting exactly at the detached block's position are
                                // dropped from fPoints, so no block can snap to them.
                                for (int f = 0; f < fPoints.Count; f++)
                                {
                                    if (hit.collider.transform.parent.position == fPoints[f].transform.position && fPoints[f].transform.tag == "fPoint")
                                    {
                                        fPoints.RemoveAt(f);
                                    }
                                }
                            }
                            else
                            {
                                audioS_effects.PlayOneShot(effectNo, 1);
                            }
                        }
                        else
                        {
                            audioS_effects.PlayOneShot(effectNo, 1);
                        }
                    }
                }
                else
                {
                    audioS_effects.PlayOneShot(effectNo, 1);
                }
            }
        }
    }

    #region Movement

    /// <summary>
    /// Finds the two movable points nearest the tap and projects the tap onto the line through them
    /// to get finalPoint. It marks that spot with touchClosestPath and hands over to
    /// PathFromPlayer.
    /// </summary>
    void ClosestPointonPath()
    {
        // Starting both distances at 100 ignores points 100 or more units away. movablePoints must
        // not be empty, since it is indexed below.
        float firstdistance = 100, seconddistance = 100;

        float distance;
        for(int f = 0; f < movablePoints.Count; f++)
        {
            
            distance = Vector3.Distance(touchHitPos.position, movablePoints[f].position);
            
            if (distance < firstdistance)
            {
                firstdistance = distance;
                closestPoint1 = movablePoints[f].position;
                closestPoint1_trans = movablePoints[f];
                firstPointIndex = f;
            }
        }
        for (int f = 0; f < movablePoints.Count; f++)
        {
            distance = Vector3.Distance(touchHitPos.position, movablePoints[f].position);
            // The second point is the nearest whose distance differs from the first. If none
            // qualifies, closestPoint2 and secondPointIndex keep their values from the previous
            // call.
            if (distance < seconddistance && distance != firstdistance)
            {
                seconddistance = distance;
                closestPoint2 = movablePoints[f].position;
                secondPointIndex = f;
            }
        }


        distToPlayer1 = Vector3.Distance(player.position, movablePoints[firstPointIndex].position);
        distToPlayer2 = Vector3.Distance(player.position, movablePoints[secondPointIndex].position);

        // currentIndex is whichever of the two points is nearer the player; on an exact tie it
        // keeps its previous value.
        if (distToPlayer1 < distToPlayer2)
        {
            currentIndex = firstPointIndex; // Determines which index is closer to the player's position.
        }
        if (distToPlayer2 < distToPlayer1)
        {
            currentIndex = secondPointIndex; // Determines which index is closer to the player's position.
        }
        closestPoint = movablePoints[currentIndex];

        //Returns the closest point on the lined path to use for pathfinding.
        Vector3 lineDirection = closestPoint1 - closestPoint2;    

        Vector3 ptDiff = touchHitPos.position - closestPoint1; // position between tap position and next point

        // Example: with closestPoint1 at (0,0,0), closestPoint2 at (2,0,0) and a tap at (0.5,0,1),
        // the direction is (-1,0,0) and the dot is -0.5. finalPoint is then (0.5,0,0), the foot of
        // the perpendicular from the tap.
        float dotRes = Vector3.Dot(lineDirection.normalized, ptDiff); // Returns a value representing the percent distance between the touch position
        // and the closest points direction vector

        finalPoint = closestPoint1 + (lineDirection.normalized * dotRes); // Returns the position along the vector distance between the two closest points
        // Path points sit two levels under their block, so the nearest point's grandparent is the
        // block now stood on.
        playerParent = closestPoint1_trans.parent.parent; //Updates which block the path is connected
        float pointsDist = Vector3.Distance(movablePoints[secondPointIndex].position, movablePoints[firstPointIndex].position);
        float tooClosePtDist = Vector3.Distance(movablePoints[secondPointIndex].position, finalPoint);

        // A projection beyond the first point is pulled back onto it. With the points above and a
        // tap at (-0.5,0,0), finalPoint (-0.5,0,0) is 2.5 from the second point, more than their
        // 2-unit spacing, so finalPoint becomes (0,0,0).
        if (tooClosePtDist > pointsDist) //Set touched position to nearest point if final touch position is longer than the distance between the movable points.
        {
            finalPoint = movablePoints[firstPointIndex].position;

        }

        touchClosestPath.transform.position = finalPoint; //Position of hitPoint on Adjusted Path

        if (firstIndexLast == firstPointIndex || firstIndexLast == secondPointIndex) //Determines if the path has changed
        {
            if (secondIndexLast == firstPointIndex || secondIndexLast == secondPointIndex)
            {
                //Path did not change
                if ((distToPlayer2 + distToPlayer1) < (pointsDist + 0.5) && (listPathAll.Count > 0) )
                {
                }
            }
        }

        // The pair is kept for comparison on the next tap.
        firstIndexLast = firstPointIndex;
        secondIndexLast = secondPointIndex;
        //Move Player along Waypoint list to final position
        PathFromPlayer();
    }

    /// <summary>
    /// Starts one leg of the walk. A short move goes straight to finalPoint and ends in
    /// FinishMovement. Otherwise the player tweens to the next waypoint and MoveFinalStep decides
    /// what follows, so the walk moves on through iTween completion callbacks.
    /// </summary>
    void MoveToWaypoint() //Animation/sound should move and play in pathfinding. Must calculate animation before movement.
    { //Goes to next waypoint recursively
        if (canMove) {
            isMoving = true;
            if (shortMove) {

                //Move a short distance along a single, straight path
                if (!climbing) {
                    anim.SetTrigger("Run1");
                    iTween.MoveTo(player.gameObject, iTween.Hash("position", finalPoint, "speed", playerSpeed, "easetype", "linear", "oncompletetarget", this.gameObject, "oncomplete", "FinishMovement"));
                    Vector3 lookTarget = new Vector3(finalPoint.x, player.position.y, finalPoint.z);
                    // The player turns about y only, toward finalPoint at the player's own height.
                    iTween.LookTo(player.gameObject, iTween.Hash("looktarget", lookTarget, "time", 0, "axis", "y"));
                    if (!audioS_player.isPlaying) {
                        audioS_player.clip = puzRun;
                        audioS_player.Play();
                    }
                } else {
                    anim.SetTrigger("Climb");
                    iTween.MoveTo(player.gameObject, iTween.Hash("position", finalPoint, "speed", playerSpeed, "easetype", "linear", "oncompletetarget", this.gameObject, "oncomplete", "FinishMovement"));
                    if (!audioS_player.isPlaying) {
                        audioS_player.clip = puzClimb;
                        audioS_player.Play();
                    }
                }
                shortMove = false;
                
            } else {
                // With no waypoint after the current one, the walk ends here without a final leg.
                if (playerPosIndex < pathList.Count - 1) {
                    if (!shortMove) {

                        Vector3 pathPosition = pathList[playerPosIndex + 1].position;
                        // The player turns to face the next waypoint only when it is within 0.25
                        // units of the player's height; steps with a larger height change keep the
                        // current heading.
                        if (Mathf.Abs(pathPosition.y - player.position.y) < 0.25) { //Only changes the looking position for steps on the same level
                            if (!climbing) {
                                Vector3 lookTarget = new Vector3(pathList[playerPosIndex + 1].position.x, player.position.y, pathList[playerPosIndex + 1].position.z);
                                iTween.LookTo(player.gameObject, iTween.Hash("looktarget", lookTarget, "time", 0f, "axis", "y"));
                            }
                        }
                        if (!climbing) {
                            anim.SetTrigger("Run1");
                            // startClimb records that the climbing loop is playing. Switching to
                            // running stops that loop, and starting to climb stops the running
                            // loop before the climbing clip is set.
                            if (startClimb) {
                                audioS_player.Stop();
                                startClimb = false;
                            }

                            if (!audioS_player.isPlaying) {
                                audioS_player.clip = puzRun;
                                audioS_player.Play();
                            }
                        } else {
                            anim.SetTrigger("Climb");
                            // While climbing, the player faces along the forward axis of the
                            // waypoint being left.
                            player.rotation = Quaternion.LookRotation(pathList[playerPosIndex].forward);
                            if (!startClimb) {
                                audioS_player.Stop();
                            }

                            if (!audioS_player.isPlaying) {
                                audioS_player.clip = puzClimb;
                                audioS_player.Play();
                                startClimb = true;
                            }
                        }
                        // The index is advanced before the tween, so MoveFinalStep sees the
                        // waypoint just reached.
                        playerPosIndex++;
                        iTween.MoveTo(player.gameObject, iTween.Hash("position", pathList[playerPosIndex].position, "speed", playerSpeed, "easetype", "linear", "oncompletetarget", this.gameObject, "oncomplete", "MoveFinalStep"));
                    }
                } else {
                    isMoving = false;
                }
            }
        }
    }

    void MoveFinalStep()
    {
        // At the last waypoint, the player makes a final leg to finalPoint when the route's end
        // can step there. Otherwise the player idles where it is, and its standing block is
        // updated from that waypoint.
        if (playerPosIndex == pathList.Count - 1 && !notGetToTouch) {
            Vector3 lookTarget = new Vector3(finalPoint.x, player.position.y, finalPoint.z);
            if (climbing) {
                player.rotation = Quaternion.LookRotation(pathList[playerPosIndex].forward);
            } else {
                anim.SetTrigger("Run1");
                iTween.LookTo(player.gameObject, iTween.Hash("looktarget", lookTarget, "time", 0f, "axis", "y"));
            }
            iTween.MoveTo(player.gameObject, iTween.Hash("position", finalPoint, "speed", playerSpeed, "easetype", "linear", "oncompletetarget", this.gameObject, "oncomplete", "FinishMovement"));
        }
        else
        {
            if(playerPosIndex == pathList.Count - 1 && notGetToTouch)
            {
                if (climbing)
                {
                    anim.SetTrigger("IdleClimb");
                }
                else
                {
                    anim.SetTrigger("Idle1");
                }
                playerParent = pathList[playerPosIndex].parent.parent; //Updates which block the path is connected

                isMoving = false;
                audioS_player.Stop();
            }
            else
            {
                // The player has not yet reached the last waypoint, so another leg starts.
                MoveToWaypoint();
            }
        }
    }

    /// <summary>
    /// Ends a walk that reached finalPoint: the idle animation matches climbing or running, the
    /// movement audio stops and isMoving is cleared.
    /// </summary>
    void FinishMovement()
    {
        if (climbing)
        {
            anim.SetTrigger("IdleClimb");
        }
        else
        {
            anim.SetTrigger("Idle1");
        }
        audioS_player.Stop();

        isMoving = false;
    }
    #endregion

    //Path Finding

    public void AddMovablePts() //Checks if points on each block are obstructed and adds to list of movable points.
    {
        //Find tower points and each block set of points
        movablePoints.Clear();

        // Each path point's grandparent must carry a BlockStatus. Points on unconnected blocks and
        // inactive points are left out, so connecting a block and then calling this makes its path
        // walkable.
        for(int f = 0; f < allPoints.Count; f++)
        {
            BlockStatus blockStat = allPoints[f].transform.parent.parent.GetComponent<BlockStatus>();

            if (blockStat.isConnected && allPoints[f].gameObject.activeSelf)
            {
                movablePoints.Add(allPoints[f].transform);
            }
        }
        
    }

    /// <summary>
    /// Builds candidate routes from the player through movablePoints and keeps the one whose end is
    /// nearest finalPoint, taking the shortest among ties. It stores that route in pathList and
    /// starts the walk a frame later.
    /// </summary>
    void PathFromPlayer()
    {
        int lastPathIndex = 1;

        //variable for determining path direction
        notGetToTouch = true;
        startPoint = player;
        currentPoint = startPoint;
        playerPosIndex = 0;
        pathListVar.Clear();
        pathListVar.Add(startPoint);

        // A tap within maxPtDist of the player that passes the step rules is walked directly as a
        // short move, with no search.
        if (Vector3.Distance(finalPoint, startPoint.position) < maxPtDist) //If the touched point is closest to the start, short walk, move to position
        {
            CheckRulesBool(touchClosestPath, startPoint);
            if (checkBool)
            {
                notGetToTouch = false;
                shortMove = true;
                MoveToWaypoint();
                return;
            }
        }

        int listIterator = 0;
        // lastPathIndex grows as branches are added, so this loop goes on to extend every branch
        // created while earlier ones were processed. The starting value 1 only gets the first pass
        // going, and that pass sets it back to 0.
        for (int list = 0; list < lastPathIndex + 1; list++) //Create different paths if they exist
        {
            if (listIterator == 0)
                lastPathIndex = 0;
            // A branch continues from its last point; the first route starts from the player.
            if (listPathAll[listIterator].listEntry.Count != 0)
            {
                int indexM1 = listPathAll[listIterator].listEntry.Count;
                currentPoint = listPathAll[listIterator].listEntry[indexM1 - 1]; // -1 for array indexing
            }

            //Copy movablePoints for refining
            movablePointsRefined.Clear();
            // Each route searches a fresh copy of movablePoints minus the points it already holds,
            // so it never revisits a point.
            movablePointsRefined = new List<Transform>(movablePoints); // Recreation of movable points list

            //Remove points already in listPathAll from list of movable points.
            foreach (Transform contain in listPathAll[listIterator].listEntry)
            {
                if (movablePointsRefined.Contains(contain))
                {
                    movablePointsRefined.Remove(contain);
                }
            }


            // Each pass of this loop extends the route by one step, so a route can grow as long as
            // the number of movable points.
            for (int x = 0; x < movablePoints.Count; x++) //Recursive version to count all combinations. Path list will be the shortest one.
            {

                //List deep copy
                if (listPathAll[listIterator].listEntry.Count != 0)
                {
                    pathListVar = new List<Transform>(listPathAll[listIterator].listEntry);
                }

                //Check through list for each distance less than max. Based on Pythagorean Theorom
                for (int index = 0; index < movablePointsRefined.Count; index++)
                {
                    // A point is a candidate only when it lies within maxPtDist of the route's
                    // current end and CheckRulesBool accepts the step.
                    notInList = true; // Add list of positions that only exist in selected list.
                    //Check to see if this position already exists within this path. Prevents infinite loops. Do not continue if it exists.
                    if (Vector3.Distance(movablePointsRefined[index].position, currentPoint.position) > maxPtDist) //All movable points not in this lL
                    {
                        notInList = false; //Do not move to continue
                    }

                    if (notInList)
                    {
                        //Check connected rules
                        CheckRulesBool(movablePointsRefined[index], currentPoint);

                        if (checkBool)
                        {
                            // The first accepted point extends this route and is taken out of the
                            // candidates. Stepping index back keeps the scan from skipping the
                            // element that moves into its slot.
                            if (closestP1 == null)
                            {
                                closestP1 = movablePointsRefined[index];
                                if (listPathAll[listIterator].listEntry.Count == 0)
                                {
                                    listPathAll[listIterator].listEntry.Insert(0, startPoint); //Add first item to begin sequence if empty  
                                }
                                listPathAll[listIterator].listEntry.Add(movablePointsRefined[index]); //Add second item
                                movablePointsRefined.Remove(movablePointsRefined[index]); //Remove from movablePointsRefined list
                                index--;
                            }
                            else //If closestP1 is not null
                            {
                                // Each further accepted point from the same end starts a new
                                // route: a copy of the route as it was before this step, plus that
                                // point.
                                lastPathIndex++;
                                listPathAll.Add(new listPathWrap());
                                listPathAll[lastPathIndex].listEntry = new List<Transform>(pathListVar);
                                listPathAll[lastPathIndex].listEntry.Add(movablePointsRefined[index]); //Copy list removing items after point of divergence

                            }
                        }
                    }
                }
                // The route's end moves to the point it was just extended to; with no accepted
                // point, the end stays where it was.
                if (closestP1 != null)
                {
                    currentPoint = closestP1;
                }
                closestP1 = null;
            }
            listIterator++;
            pathListVar.Clear();

        }

        // listPathAllCopy holds the same wrapper objects as listPathAll, so it also sees the
        // trimming below.
        listPathAllCopy = new List<listPathWrap>(listPathAll);
        for (int trColWrapNum = 0; trColWrapNum < lastPathIndex + 1; trColWrapNum++) //listPathAll List count
        {
            //Trim end to player position
            int listFindPosIndex = 0;
            // Each route is cut right after its first point at closestPoint1 or closestPoint2. For
            // example, [player, A, B, C, D] with B at closestPoint1 becomes [player, A, B] through
            // RemoveRange(3, 2).
            for (; listFindPosIndex < listPathAll[trColWrapNum].listEntry.Count; listFindPosIndex++)
            {
                if (listPathAll[trColWrapNum].listEntry[listFindPosIndex].position == (closestPoint1) || listPathAll[trColWrapNum].listEntry[listFindPosIndex].position == (closestPoint2))
                {
                    listPathAll[trColWrapNum].listEntry.RemoveRange((listFindPosIndex + 1), listPathAll[trColWrapNum].listEntry.Count  - 1 - listFindPosIndex);
                }
            }

            // A path that found no first step holds only the player, who then stays put.
            if (listPathAll[trColWrapNum].listEntry.Count == 0)
                listPathAll[trColWrapNum].listEntry.Add(startPoint);

            //Calculate last position in list of path
            int trackLastListItem = listPathAll[trColWrapNum].listEntry.Count;

            // The distance from each route's end to finalPoint is recorded in route order.
            Transform checkEnd = listPathAll[trColWrapNum].listEntry[trackLastListItem - 1];

            closestEndPointDist.Add(Vector3.Distance(checkEnd.position, finalPoint));
        }

        int distanceCheckInt = 0; //Looks through all end position distances and eliminates distances
        // Slot 0 starts as a placeholder and is overwritten by the index of the first route with
        // the smallest end distance. Routes ending 100 or more units away never replace it.
        closestEndPointIndex.Add(1);
        float endDistance = 100;
        foreach (float distList in closestEndPointDist)
        {
            if (distList < endDistance)
            {
                endDistance = distList;
                closestEndPointIndex[0] = distanceCheckInt;
            }
            distanceCheckInt++;
        }

        distanceCheckInt = 0;
        // Every route that ties the smallest distance is appended, the first winner included, so
        // slot 0 and one appended entry name the same route.
        foreach (float distList in closestEndPointDist)
        {
            if (distList == endDistance)
            {
                closestEndPointIndex.Add(distanceCheckInt);
            }
            distanceCheckInt++;
        }
        distanceCheckInt = 0;
        if (closestEndPointIndex.Count > 1) //choose pair with shortest length
        {
            float testPairDist = 100, pairDist = 0;
            // Among tied routes, the one with the shortest summed segment length wins, and the
            // earliest wins on equal length. Example: routes 0 and 2 both end 0.3 from finalPoint,
            // giving [0, 0, 2]; lengths 4.0 and 3.2 make slot 0 become 2. The loop runs over an
            // array copy because writing to slot 0 during enumeration of the list itself would
            // throw.
            foreach (int cEPIListPathAll in closestEndPointIndex.ToArray())
            {
                for (int ccIndex = 0; ccIndex < listPathAll[cEPIListPathAll].listEntry.Count; ccIndex++)
                {
                    Transform point1 = listPathAll[cEPIListPathAll].listEntry[ccIndex];
                    Transform point2 = null;

                    if (ccIndex == listPathAll[cEPIListPathAll].listEntry.Count - 1) //point1 at end
                    {
                        break;  // Last item has no pair, skip
                    }
                    else
                    {
                        point2 = listPathAll[cEPIListPathAll].listEntry[ccIndex + 1];
                    }
                    pairDist += Vector3.Distance(point1.position, point2.position);

                }

                if (pairDist < testPairDist)
                {
                    testPairDist = pairDist;
                    closestEndPointIndex[0] = cEPIListPathAll;
                }
                pairDist = 0.0f;

            }

        }

        noListPaths = listPathAll.Count;
        noListPathsUI.Invoke();

        // pathList keeps the winning route's own list object, so the route survives listPathAll
        // being cleared below.
        pathList = listPathAll[closestEndPointIndex[0]].listEntry; // Value of all the "closestPoints" index values
        int countList2 = listPathAll[closestEndPointIndex[0]].listEntry.Count;
        Transform orderedPathlistEnd = listPathAll[closestEndPointIndex[0]].listEntry[countList2 - 1];
        // Whether the route's end can step onto the touched spot decides if MoveFinalStep makes
        // the last leg.
        CheckRulesBool(touchClosestPath, orderedPathlistEnd);
        if (checkBool) {
            notGetToTouch = false;
        }

        // The scratch lists are emptied and listPathAll is left with one empty wrapper, which is
        // the state the next search needs.
        closestEndPointIndex.Clear();
        closestEndPointDist.Clear();
        listPathAll.Clear();
        listPathAll.Add(new listPathWrap());

        // The walk starts one frame later, through ExtraYield.
        StartCoroutine(ExtraYield());
    }

    IEnumerator ExtraYield()
    {
        // yield return 0 resumes the coroutine on the next frame.
        yield return 0;
        MoveToWaypoint();
    }

    /// <summary>
    /// Decides whether the player may step from currentPoint to checkListPoint and leaves the
    /// answer in checkBool. A step fails with a height gap over maxPtHeight, or a rise over 0.2
    /// combined with an x or z shift over 0.2. It also fails when it exceeds both maxPtZ in z and
    /// maxPtX in x, when it is longer than maxPtDist, or when it spans over 1.61 between different
    /// blocks. Anything else passes.
    /// </summary>
    void CheckRulesBool(Transform checkListPoint, Transform currentPoint)
    {
        //Height
        if (Mathf.Abs(checkListPoint.position.y - currentPoint.position.y) > maxPtHeight)
        {
            checkBool = false;
            return;
        }

        //Rise and X-Axis run limit
        if (Mathf.Abs(checkListPoint.position.y - currentPoint.position.y) > 0.2f && Mathf.Abs(checkListPoint.position.x - currentPoint.position.x) > 0.2f)
        {
            // Example: a rise of 0.3 with an x shift of 0.5 fails here, even though 0.3 is under
            // the default maxPtHeight. A rise over 0.2 must therefore be almost straight up or
            // down.
            checkBool = false;
            return;
        }

        //Rise or run limit
        if (Mathf.Abs(checkListPoint.position.y - currentPoint.position.y) > 0.2f &&  Mathf.Abs(checkListPoint.position.z - currentPoint.position.z) > 0.2f)
        {
            checkBool = false;
            return;
        }

        //Length and Width length limit
        if (Mathf.Abs(checkListPoint.position.z - currentPoint.position.z) > maxPtZ && Mathf.Abs(checkListPoint.position.x - currentPoint.position.x) > maxPtX)
        {
            // Only a step that is long in both z and x is refused here; a long step along one axis
            // is handled by the distance rule below.
            checkBool = false;
            return;
        }

        //Hypotenuse Length
        if (Vector3.Distance(checkListPoint.position, currentPoint.position) > maxPtDist)
        {
            checkBool = false;
            return;
        }

        if(checkListPoint.position == finalPoint)
        {
            // A point at finalPoint, such as touchClosestPath, takes the block of the nearest path
            // point for the parent comparison. The distance checks above have already used its
            // real position.
            checkListPoint = closestPoint1_trans; //Blocks the path on the touch position before the movable points
        }

        Transform checkPointParent = checkListPoint.parent.parent;
        Transform currentParent = null;
        //List positions which do not exist from the player when touching up a slope
        if (currentPoint.position == player.position)
        {
            // When the step starts at the player, the player's block comes from the Player
            // component. If that block is null, the two blocks count as different.
            if (playerStatus.playerParent != null)
            {
                currentParent = playerStatus.playerParent;
            }
        }
        else
        {
            currentParent = currentPoint.parent.parent;

        }

        //Different blocks when comparing two movable points
        if (checkPointParent != currentParent && Vector3.Distance(checkListPoint.position, currentPoint.position) > 1.61f) //Can step 90/180/270 away from where player has moved away from to tap a point.
        {
            // Between different blocks only steps up to 1.61 units are allowed; on the same block,
            // any step that passed the rules above is accepted.
            checkBool = false;
            return;
        }
        checkBool = true;
    }

	// Update is called once per frame

	void Update () {
        // While publish is false, the chosen route is drawn each frame as green debug lines
        // between consecutive waypoints.
        if (!publish)
        {
            int prevIndex = 1;
            for (int iter = 0; iter < pathList.Count; iter++)
            {
                if (prevIndex > pathList.Count - 1)
                {
                    prevIndex = 0;
                    break;
                }
                // prevIndex runs one ahead of iter, so a three-point route draws the segments 1 to
                // 0 and 2 to 1, then stops before going past the end.
                Debug.DrawLine(pathList[prevIndex].position, pathList[iter].position, Color.green);
                prevIndex++;
            }
        }

    }
}
