/*
 * Runs a puzzle in which offerings with item ids 19 to 22 are placed on plates and must match
 * CorrectIndex plate by plate when the bell is hit. Offerings arrive in two ways: through the
 * item-use delegate (UseToolEnd), or restored in Start from the save's muyujitanGongPin map. Once
 * placed, they can be dragged with the mouse or with a single tracked touch, either to swap with
 * another offering or to move to an empty plate, and each change is written back to that map.
 * OfferingsPos holds the plates counted as filled, PointActive redraws them, and PlayDecide
 * compares their ids against CorrectIndex. The skip button either finishes the puzzle directly or,
 * on phones, sends a rewarded-ad request.
 */
using Game.Util;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OfferingsManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public Button SkipBut;
    /// <summary>
    /// Expected offering id for each plate, indexed by PlateID. Its Count is also the number of
    /// filled plates needed before the bell checks the answer.
    /// </summary>
    public List<int> CorrectIndex;
    /// <summary>
    /// Filled by PlayDecide with the id found on each plate, indexed by PlateID, so it must be long
    /// enough for every PlateID in use.
    /// </summary>
    public List<int> PlayerIndex;
    /// <summary>
    /// Plates treated as holding an offering; drags move entries in and out. PointActive still
    /// draws any entry whose id is -1 as an empty point.
    /// </summary>
    public List<GameObject> OfferingsPos;
    public Sprite[] OfferingSprites;
    /// <summary>
    /// Drag ghost: a copy of the picked plate that follows the pointer, or null when no drag is in
    /// progress.
    /// </summary>
    private GameObject tempObj;
    /// <summary>
    /// Plate picked on press. It keeps its Offering id during the drag and is the source of the
    /// swap or move on release.
    /// </summary>
    private GameObject oldObj;
    private bool isCanMove;
    /// <summary>
    /// Pointer position on the previous frame, used to measure mouse movement against Mindelta.
    /// </summary>
    private Vector3 lastDeltaV = Vector3.zero;
    /// <summary>
    /// Pixels the mouse must move in one frame, on either axis, before a drag starts.
    /// </summary>
    private float Mindelta = 5f;
    /// <summary>
    /// Finger id that owns the current touch drag. -1 means none, so any touch may start one.
    /// </summary>
    private int moveTocID = -1;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one that instance() returns.
    /// </summary>
    private static OfferingsManager _instance;
    public static OfferingsManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
       
        // A finished puzzle gets all listed plates locked and the skip button hidden. An
        // unfinished one makes them clickable and starts listening for items used in the scene.
        List<string> sgidsList = Singleton<DataManager>.Instance.player.finishedSmallGame;
        if (sgidsList.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            if (OfferingsPos.Count>0)
            {
                foreach (var g in OfferingsPos)
                {
                    g.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            if (OfferingsPos.Count > 0)
            {
                foreach (var g in OfferingsPos)
                {
                    g.GetComponent<BoxCollider2D>().enabled = true;
                }
            }
            // Only an unfinished puzzle subscribes, so items used after finishing are not placed
            // here.
            MainManager.instance().useItemDelegate += UseToolEnd;
        }
        SkipBut.onClick.AddListener(SkipDown);

        // Skip visibility is decided again per platform after the branch above. On Windows,
        // difficulty value 0 hides it; juqing shows it only once tools 19 to 22 are all owned;
        // other difficulties leave it as set above.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if ((int)Singleton<DataManager>.Instance.save.difficulty == 0)//直接关掉skip
            {
                SkipBut.gameObject.SetActive(false);
            }
            else if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                if (Singleton<DataManager>.Instance.player.gainedTools.Contains("19") && Singleton<DataManager>.Instance.player.gainedTools.Contains("20") && Singleton<DataManager>.Instance.player.gainedTools.Contains("21") && Singleton<DataManager>.Instance.player.gainedTools.Contains("22"))//根据难度确认是否显视skip
                {
                    SkipBut.gameObject.SetActive(true);
                }
                else
                {
                    SkipBut.gameObject.SetActive(false);
                }
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // On phones, visibility depends only on owning tools 19 to 22, whatever the
            // difficulty.
            if (Singleton<DataManager>.Instance.player.gainedTools.Contains("19") && Singleton<DataManager>.Instance.player.gainedTools.Contains("20") && Singleton<DataManager>.Instance.player.gainedTools.Contains("21") && Singleton<DataManager>.Instance.player.gainedTools.Contains("22"))
            {
                SkipBut.gameObject.SetActive(true);
            }
            else
            {
                SkipBut.gameObject.SetActive(false);
            }
        }

        // Restores saved placements. Each Offering whose PlateID is a key in muyujitanGongPin is
        // added to OfferingsPos and given the stored id, parsed from its string form.
        Offering[] offerings = FindObjectsOfType<Offering>();
        foreach (var e in offerings)
        {
            if (Singleton<DataManager>.Instance.save.muyujitanGongPin.ContainsKey(e.PlateID))
            {
                OfferingsPos.Add(e.gameObject);
                e.id = int.Parse(Singleton<DataManager>.Instance.save.muyujitanGongPin[e.PlateID]);
            }
        }
        // Runs after the restore so that saved plates have their sprites and tags before the first
        // input frame.
        PointActive();
    }

    /// <summary>
    /// UseToolEnd may already have removed this handler once the plates filled; removing a handler
    /// a delegate lacks does nothing.
    /// </summary>
    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;
    }

    // Update is called once per frame
    void Update()
    {
        OfferingMove();
    }
    /// <summary>
    /// Handler for an item used in the scene: p[0] is the tool key into DataManager.tools and p[1]
    /// is the object it was used on. Only targets with an Offering component are taken.
    /// </summary>
    private void UseToolEnd(List<System.Object> p)
    {
        ToolModle tool = Singleton<DataManager>.Instance.tools[(string)p[0]];

        GameObject UseTool = (GameObject)p[1];
        Offering offering = UseTool.GetComponent<Offering>();
        if (offering != null)
        {
            OfferingsPos.Add(UseTool);
            // The offering id is the tool id, which is why GetOfferingSprite and the skip checks
            // work with 19 to 22.
            offering.id = int.Parse(tool.id);
            PointActive();
            // Persists the placement keyed by plate, storing the tool id as a string.
            Singleton<DataManager>.Instance.save.muyujitanGongPin.Add(offering.PlateID, tool.id);
            // Once there are as many filled plates as CorrectIndex entries, no further items are
            // accepted.
            if (OfferingsPos.Count >= CorrectIndex.Count)
            {
                MainManager.instance().useItemDelegate -= UseToolEnd;
            }
        }
    }
    /// <summary>
    /// Redraws each plate in OfferingsPos from its id. A placed offering (id other than -1) is
    /// tagged "Offering", which makes it draggable, and is shown opaque with its sprite. Id -1
    /// turns the plate back into a transparent "InteractPoint" with its InteractPoint component
    /// enabled.
    /// </summary>
    public void PointActive()
    {
        if (OfferingsPos.Count>0)
        {
            foreach (GameObject g in OfferingsPos)
            {
                if (g.GetComponent<Offering>().id != -1)
                {
                    if (g.GetComponent<InteractPoint>() != null)
                    {
                        g.GetComponent<InteractPoint>().enabled = false;
                    }
                    g.tag = "Offering";
                    g.GetComponent<SpriteRenderer>().sprite = GetOfferingSprite(g.GetComponent<Offering>().id);
                    g.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                }
                else
                {
                    if (g.GetComponent<InteractPoint>() != null)
                    {
                        g.GetComponent<InteractPoint>().enabled = true;
                    }
                    g.tag = "InteractPoint";
                    g.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                }
            }
        }
    }
    /// <summary>
    /// Maps offering ids 19, 20, 21 and 22 to OfferingSprites 0 to 3, so the array needs at least
    /// four entries; any other id returns null.
    /// </summary>
    public Sprite GetOfferingSprite(int id)
    {
        Sprite sprite = null;
        switch (id)
        {
            case 19:
                sprite = OfferingSprites[0];
                break;
            case 20:
                sprite = OfferingSprites[1];
                break;
            case 21:
                sprite = OfferingSprites[2];
                break;
            case 22:
                sprite = OfferingSprites[3];
                break;
        }
        return sprite;
    }
    /// <summary>
    /// Called every frame from Update. On phones each touch goes to moblieInputUpdate. On Windows
    /// the mouse is handled here in three phases: press picks a plate or rings the bell, hold
    /// builds and moves a ghost copy, and release drops it.
    /// </summary>
    public void OfferingMove()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >= 1)
            {
                foreach (var touch in Input.touches)
                {
                    // A touch goes through while no finger owns a drag, or when it is the owning
                    // finger, so a second finger cannot disturb an active drag.
                    if ((moveTocID != -1 && moveTocID == touch.fingerId) || moveTocID == -1)
                    {
                        moblieInputUpdate(touch);
                    }
                    
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {

            if (Input.GetMouseButtonDown(0)) //鼠标左键按下
            {
                Vector3 v3 = Camera.main.WorldToScreenPoint(this.transform.position);//世界坐标转屏幕坐标
                Vector3 playerPoint = Input.mousePosition;
                lastDeltaV = playerPoint;
                playerPoint.z = v3.z;
                Vector3 pos = Input.mousePosition;//获取屏幕坐标系 
                pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值
                // A 2D raycast with a zero direction only tests the point under the cursor and
                // returns the collider containing it.
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                // Only plates tagged "Offering" can be picked; empty points carry the
                // "InteractPoint" tag.
                if (hit.collider != null && hit.collider.tag == "Offering")
                {
                    oldObj = hit.collider.gameObject;
                }
                // Clicking the bell submits the current arrangement.
                if (hit.collider != null && hit.collider.tag == "bell")
                {
                    PlayDecide();
                }
            }
            else if (Input.GetMouseButton(0))
            {
                if (oldObj != null)
                {
                    // Movement since the last frame. For example, moving from (100,100) to
                    // (103,106) gives (3,6), and 6 is at least Mindelta, so the drag starts.
                    Vector3 deltaV = Input.mousePosition - lastDeltaV;
                    lastDeltaV = Input.mousePosition;
                    if (Mathf.Abs(deltaV.x) >= Mindelta || Mathf.Abs(deltaV.y) >= Mindelta)
                    {
                        // Stays true until release, so a drag that slows down keeps going.
                        isCanMove = true;
                    }
                    if (isCanMove)
                    {
                        // The ghost is made only while the cursor is still over the picked plate.
                        if (oldObj != null && tempObj == null)
                        {
                            Vector3 v3 = Camera.main.WorldToScreenPoint(this.transform.position);//世界坐标转屏幕坐标
                            Vector3 pos = Input.mousePosition;//获取屏幕坐标系 
                            pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值

                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                            if (hit.collider != null && hit.collider.gameObject == oldObj)
                            {
                                tempObj = Instantiate(oldObj, oldObj.transform.parent);
                                // Destroy takes effect at the end of the frame, so childCount
                                // stays the same and indexing by i still reaches every child.
                                if (tempObj.transform.childCount > 0)
                                {
                                    for (int i = 0; i < tempObj.transform.childCount; i++)
                                    {
                                        Destroy(tempObj.transform.GetChild(i).gameObject);
                                    }
                                }
                                // The source plate is hidden but keeps its id, so a drop outside
                                // any plate can restore it.
                                oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                                tempObj.GetComponent<Transform>().localScale = new Vector3(0.8f, 0.8f, 1);
                                tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                                tempObj.GetComponent<SpriteRenderer>().sortingOrder = 2;
                                // With the ghost's collider off, later raycasts report what lies
                                // under the ghost rather than the ghost itself.
                                tempObj.GetComponent<BoxCollider2D>().enabled = false;
                            }
                        }
                        if (tempObj != null)
                        {
                            // The ghost follows the cursor at the depth of this manager's screen
                            // position. It turns white over any collider as drop feedback and dark
                            // grey elsewhere.
                            Vector3 oldScreenPos = Camera.main.WorldToScreenPoint(this.transform.position);//世界坐标转屏幕坐标 
                            Vector3 pos = Input.mousePosition;//获取屏幕坐标系； 
                            pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值
                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                            Vector3 playerPoint = Input.mousePosition;
                            playerPoint.z = oldScreenPos.z;
                            tempObj.transform.position = Camera.main.ScreenToWorldPoint(playerPoint);
                            if (hit.collider != null && tempObj != null)
                            {
                                tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                            }
                            else
                            {
                                tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                            }
                        }
                    }

                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Release acts only when a ghost exists, so a click without a drag past Mindelta
                // changes nothing.
                if (tempObj != null)
                {
                    Vector3 pos = Input.mousePosition;//获取屏幕坐标系 
                    pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                    // A drop onto an object with an Offering component swaps with a filled plate
                    // or fills an empty point; any other drop puts the offering back.
                    if (hit.collider != null && hit.collider.GetComponent<Offering>() != null)
                    {
                        if (hit.collider.tag == "Offering")
                        {
                            // Swap example: dragging plate A holding 19 onto plate B holding 21
                            // gives A the sprite and id 21 and gives B the ghost's sprite and id
                            // 19. Both are saved.
                            oldObj.GetComponent<SpriteRenderer>().sprite = hit.collider.GetComponent<SpriteRenderer>().sprite;
                            oldObj.GetComponent<Offering>().id = hit.collider.GetComponent<Offering>().id;
                            oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            Singleton<DataManager>.Instance.save.muyujitanGongPin[oldObj.GetComponent<Offering>().PlateID] = oldObj.GetComponent<Offering>().id.ToString();


                            hit.collider.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                            hit.collider.GetComponent<Offering>().id = tempObj.GetComponent<Offering>().id;
                            Singleton<DataManager>.Instance.save.muyujitanGongPin[hit.collider.GetComponent<Offering>().PlateID] = tempObj.GetComponent<Offering>().id.ToString();
                        }
                        else if (hit.collider.tag == "InteractPoint")
                        {
                            // Move: the target takes the source's place in OfferingsPos, the
                            // source becomes a transparent empty point with id -1, and the save
                            // gains the target's key and loses the source's.
                            OfferingsPos.Remove(oldObj);
                            OfferingsPos.Add(hit.collider.gameObject);
                            oldObj.GetComponent<InteractPoint>().enabled = true;
                            oldObj.tag = "InteractPoint";
                            oldObj.GetComponent<Offering>().id = -1;
                            oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);



                            hit.collider.GetComponent<InteractPoint>().enabled = false;
                            hit.collider.tag = "Offering";
                            hit.collider.GetComponent<Offering>().id = tempObj.GetComponent<Offering>().id;
                            hit.collider.GetComponent<SpriteRenderer>().sprite = GetOfferingSprite(tempObj.GetComponent<Offering>().id);
                            hit.collider.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            Singleton<DataManager>.Instance.save.muyujitanGongPin.Add(hit.collider.GetComponent<Offering>().PlateID, hit.collider.GetComponent<Offering>().id.ToString());

                            Singleton<DataManager>.Instance.save.muyujitanGongPin.Remove(oldObj.GetComponent<Offering>().PlateID);
                        }
                    }
                    else
                    {
                        // With no valid target, the hidden source shows again with the ghost's
                        // sprite and id, which are its own.
                        oldObj.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                        oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                        oldObj.GetComponent<Offering>().id = tempObj.GetComponent<Offering>().id;
                    }

                    // Ends the drag: the mouse threshold resets and the ghost is destroyed.
                    if (tempObj != null)
                    {
                        isCanMove = false;
                        oldObj = null;
                        Destroy(tempObj.gameObject);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Touch version of the drag. It has no movement threshold and a larger ghost, and positions
    /// are raised by a fraction of the screen height. Positions come from Input.mousePosition, not
    /// touch.position.
    /// </summary>
    private void moblieInputUpdate(Touch touch)
    {

        // Press follows the mouse path: it picks an "Offering" plate or rings the bell.
        if (touch.phase == TouchPhase.Began)
        {
            Vector3 pos = Input.mousePosition;//获取屏幕坐标系 
            pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
            if (hit.collider != null && hit.collider.tag == "Offering")
            {
                oldObj = hit.collider.gameObject;
            }
            else if (hit.collider != null && hit.collider.tag == "bell")
            {
                PlayDecide();
            }
        }
        // The first Moved frame over the picked plate creates the ghost and claims this finger;
        // later Moved frames only reposition it.
        if (touch.phase == TouchPhase.Moved)
        {
            if (oldObj != null)
            {
                if (tempObj == null)
                {
                    Vector3 v3 = Camera.main.WorldToScreenPoint(this.transform.position);//世界坐标转屏幕坐标
                    Vector3 pos = Input.mousePosition;//获取屏幕坐标系 
                    pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值

                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                    if (hit.collider != null && hit.collider.gameObject == oldObj)
                    {
                        tempObj = Instantiate(oldObj, oldObj.transform.parent);
                        if (tempObj.transform.childCount > 0)
                        {
                            for (int i = 0; i < tempObj.transform.childCount; i++)
                            {
                                Destroy(tempObj.transform.GetChild(i).gameObject);
                            }
                        }
                        #region Skew
                        // Offset example: on a 1080-pixel-tall screen with a TouchSkewingSpeed of
                        // 0.1, the point sits 108 pixels above the touch.
                        tempObj.transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed, 0);
                        #endregion
                        oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
                        // Scaled to 1.2, unlike the 0.8 used with the mouse.
                        tempObj.GetComponent<Transform>().localScale = new Vector3(1.2f, 1.2f, 1);
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                        tempObj.GetComponent<SpriteRenderer>().sortingOrder = 2;
                        tempObj.GetComponent<BoxCollider2D>().enabled = false;
                        // From here on, OfferingMove forwards only this finger's touches.
                        moveTocID = touch.fingerId;

                    }
                }
                else
                {
                    #region Skew
                    Vector3 playerPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed, 0);
                    #endregion
                   
                    // The camera's absolute z is used as depth to convert the raised point to
                    // world space. That same point is then raycast; the ghost's collider is off,
                    // so it does not block the ray.
                    playerPoint.z = Mathf.Abs(Camera.main.transform.position.z);
                    var TransOringPos = Camera.main.ScreenToWorldPoint(playerPoint);

                    tempObj.transform.position = TransOringPos;
                    RaycastHit2D hit = Physics2D.Raycast(TransOringPos, Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    else
                    {
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                    }
                }
            }

        }
        else if (touch.phase == TouchPhase.Ended)
        {
            if (touch.phase != TouchPhase.Canceled)
            {
                if (tempObj != null)
                {
                    #region Skew
                    // The drop point uses the same raised offset as the ghost, so the target is
                    // the plate under the ghost rather than the one under the finger.
                    Vector3 pos = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed, 0);//获取屏幕坐标系 
                    #endregion
                    pos.z = Mathf.Abs(Camera.main.transform.position.z); //摄像机的Z轴坐标值取绝对值赋值给鼠标Z轴坐标值
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(pos), Vector2.zero, 1000);
                    // Same swap, move and restore rules as the mouse release.
                    if (hit.collider != null && hit.collider.GetComponent<Offering>() != null)
                    {
                        if (hit.collider.tag == "Offering")
                        {
                            oldObj.GetComponent<SpriteRenderer>().sprite = hit.collider.GetComponent<SpriteRenderer>().sprite;
                            oldObj.GetComponent<Offering>().id = hit.collider.GetComponent<Offering>().id;
                            oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            Singleton<DataManager>.Instance.save.muyujitanGongPin[oldObj.GetComponent<Offering>().PlateID] = oldObj.GetComponent<Offering>().id.ToString();


                            hit.collider.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                            hit.collider.GetComponent<Offering>().id = tempObj.GetComponent<Offering>().id;
                            Singleton<DataManager>.Instance.save.muyujitanGongPin[hit.collider.GetComponent<Offering>().PlateID] = tempObj.GetComponent<Offering>().id.ToString();

                        }
                        else if (hit.collider.tag == "InteractPoint")
                        {
                            OfferingsPos.Remove(oldObj);
                            OfferingsPos.Add(hit.collider.gameObject);
                            oldObj.GetComponent<InteractPoint>().enabled = true;
                            oldObj.tag = "InteractPoint";
                            oldObj.GetComponent<Offering>().id = -1;
                            oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);



                            hit.collider.GetComponent<InteractPoint>().enabled = false;
                            hit.collider.tag = "Offering";
                            hit.collider.GetComponent<Offering>().id = tempObj.GetComponent<Offering>().id;
                            hit.collider.GetComponent<SpriteRenderer>().sprite = GetOfferingSprite(tempObj.GetComponent<Offering>().id);
                            hit.collider.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                            Singleton<DataManager>.Instance.save.muyujitanGongPin.Add(hit.collider.GetComponent<Offering>().PlateID, hit.collider.GetComponent<Offering>().id.ToString());

                            Singleton<DataManager>.Instance.save.muyujitanGongPin.Remove(oldObj.GetComponent<Offering>().PlateID);
                        }
                    }
                    else
                    {
                        oldObj.GetComponent<SpriteRenderer>().sprite = tempObj.GetComponent<SpriteRenderer>().sprite;
                        oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                        oldObj.GetComponent<Offering>().id = tempObj.GetComponent<Offering>().id;
                    }

                    // Ends the drag and frees the finger so that any touch can start the next one.
                    if (tempObj != null)
                    {
                        oldObj = null;
                        Destroy(tempObj.gameObject);
                        moveTocID = -1;
                    }
                }
            }
        }
        else if (touch.phase == TouchPhase.Canceled)
        {
            // A cancelled touch only shows the hidden plate again. Its sprite and id were never
            // changed, and nothing is saved.
            if (tempObj != null)
            {
                oldObj.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                oldObj = null;
                Destroy(tempObj.gameObject);
                moveTocID = -1;
            }
        }
    }
    /// <summary>
    /// Bell check. When the plates are full, their ids go into PlayerIndex and are compared with
    /// CorrectIndex: a match finishes the game, and a mismatch shows language entry 97 as a hint.
    /// When they are not full, entry 345 is shown instead.
    /// </summary>
    public void PlayDecide()
    {
        if (isFill())
        {
            foreach (GameObject ob in OfferingsPos)
            {
                // Indexing by PlateID makes the result depend on which plate holds which id, not
                // on the order of OfferingsPos.
                PlayerIndex[ob.GetComponent<Offering>().PlateID] = ob.GetComponent<Offering>().id;
            }
            if (ContainsAllIndex(CorrectIndex, PlayerIndex))
            {
                PlayEnd();
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["97"].getContent(Singleton<DataManager>.Instance.language), "");
            }
        }
        else
        {
            Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["345"].getContent(Singleton<DataManager>.Instance.language), "");
        }
    }
    /// <summary>
    /// Full means OfferingsPos has at least CorrectIndex.Count entries; it counts list entries.
    /// </summary>
    public bool isFill()
    {
        if (OfferingsPos.Count >= CorrectIndex.Count)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Compares position by position over correctIndex's length, and playerIndex must be at least
    /// that long. For example, [19,20,21,22] against [19,21,20,22] fails at index 1.
    /// </summary>
    public bool ContainsAllIndex(List<int> correctIndex, List<int> playerIndex)
    {
        for (int i = 0; i < correctIndex.Count; i++)
        {
            if (correctIndex[i] != playerIndex[i])
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Locks the puzzle after a correct answer: the skip button is hidden, the plate colliders are
    /// turned off, and the game is reported finished with true.
    /// </summary>
    public void PlayEnd()
    {
        SkipBut.gameObject.SetActive(false);
        foreach (GameObject g in OfferingsPos)
        {
            g.GetComponent<BoxCollider2D>().enabled = false;
        }
        // Expects a child named bell with a BoxCollider2D, since transform.Find returns null when
        // no such child exists.
        transform.Find("bell").GetComponent<BoxCollider2D>().enabled = false;
        GameManager.instance().FinishGame(firstPersonScene.sgid, true);
    }
    /// <summary>
    /// Skip path: uses tools 19 to 22 through StageManager, draws and locks every Offering in the
    /// scene, then reports the game finished with false.
    /// </summary>
    public void GameSkip()
    {
        StageManager.instance().mauUseTool("19");
        StageManager.instance().mauUseTool("20");
        StageManager.instance().mauUseTool("21");
        StageManager.instance().mauUseTool("22");
        foreach (Offering o in FindObjectsOfType<Offering>())
        {
            // Sprites come from CorrectIndex by PlateID, so every Offering's PlateID must be a
            // valid index into it. The ids on the Offering components and in the save map are left
            // as they were.
            o.GetComponent<SpriteRenderer>().sprite = GetOfferingSprite(CorrectIndex[o.GetComponent<Offering>().PlateID]);
            o.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            o.GetComponent<BoxCollider2D>().enabled = false;
        }
        transform.Find("bell").GetComponent<BoxCollider2D>().enabled = false;
        SkipBut.gameObject.SetActive(false);
        // PlayerIndex now refers to the same list object as CorrectIndex, not to a copy.
        PlayerIndex = CorrectIndex;
        GameManager.instance().FinishGame(firstPersonScene.sgid,false);
    }
    /// <summary>
    /// Skip button handler. On Windows it skips at once, but only in juqing difficulty. On phones
    /// it only requests a rewarded video with the gameSkip award type and this scene's sgid, and no
    /// skip happens here.
    /// </summary>
    public void SkipDown()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {

            List<object> parmsList = new List<object> { ConstPara.adAwardType.gameSkip, firstPersonScene.sgid };
            AdvertisingManager.instance().OnClickRewardVideoAD(parmsList);
        }
    }
}
