/*
 * Turns dragging an inventory tool into a drop onto either a scene interaction point or another
 * tool, for touch devices and for Windows mouse input. Each LateUpdate, InputUpdate checks the
 * control gate, finds the tool collider under the pointer with getContentnPointTag, and then
 * follows the touch or mouse path. Both paths share tempObj, the dragged clone on the main canvas.
 * Each path clones the tool and tints the clone while it moves, then calls MainManager on release.
 * Every path that ends a drag destroys the clone, shows the backpack again and hands movement back
 * to the player if no stage is active.
 */
using System;
using System.Collections.Generic;
using Game.Util;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ToolUIManager : MonoBehaviour
{
    /// <summary>
    /// 临时物体 用来拖拽的 可能为空
    /// </summary>
    GameObject tempObj;
    /// <summary>
    /// Set in Awake, so the last instance to wake is the one returned; it is null until then.
    /// </summary>
    static ToolUIManager _instance;
    public static ToolUIManager instance()
    {
        return _instance;
    }
    /// <summary>
    /// Mouse path only: the collider under the cursor at button-down. A clone is created only if
    /// the cursor is still over this same object once the drag starts.
    /// </summary>
    GameObject hitObj;
    /// <summary>
    /// Mouse position from the previous frame, used to measure how far the mouse moved in one
    /// frame.
    /// </summary>
    Vector3 lastDeltaV = Vector3.zero;
    /// <summary>
    /// Threshold in screen pixels, checked on each axis, that one frame's mouse movement must reach
    /// before a press counts as a drag.
    /// </summary>
    private float Mindelta = 5;
    /// <summary>
    /// Latched true by the first frame that passes Mindelta, and cleared only when the mouse drag
    /// is torn down.
    /// </summary>
    private bool isCanMove = false;
    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {

    }
    /// <summary>
    /// Input runs in LateUpdate, so it sees positions after every Update of the frame has run.
    /// </summary>
    private void LateUpdate()
    {
        InputUpdate();
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// Gate for all drag input; while false InputUpdate returns at once and leaves any clone in
    /// place.
    /// </summary>
    private bool isCanCtr = true;
    public void SetCtrState(bool state)
    {
        isCanCtr = state;
    }
    /// <summary>
    /// On Android and iOS each touch goes to moblieInputUpdate; on the Windows player and editor
    /// the mouse is handled inline. On any other platform this method does nothing.
    /// </summary>
    public void InputUpdate()
    {
        if (!isCanCtr)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount >= 1)
            {
                foreach (var touch in Input.touches)
                {
                    // While no finger owns a drag (moveTocID == -1) every touch is processed. Once
                    // one finger claims the drag, only that finger's touches are handled.
                    if (moveTocID != -1 && moveTocID == touch.fingerId || (moveTocID == -1))
                    {
                        // Looks for a collider with tag "Tool" on the layer named "Tool" under the
                        // raw touch point, not the offset point used while dragging.
                        GameObject content = getContentnPointTag("Tool", "Tool", touch.position);
                        moblieInputUpdate(content, touch);
                    }
                }
            }
            // Stops here so that mobile builds never run the mouse branch.
            return;
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            //记录鼠标按下的物体
            GameObject content = getContentnPointTag("Tool", "Tool", Input.mousePosition);

            // Button-down only records the start point and the object under the cursor; no clone
            // is made yet, so a simple click never starts a drag.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 ObjectScreenPoint = Camera.main.WorldToScreenPoint(transform.position);

                // Seeding lastDeltaV here means the first held frame measures movement from the
                // press point.
                lastDeltaV = Input.mousePosition;
                Vector3 screenPos = Input.mousePosition;
                screenPos.z = ObjectScreenPoint.z;
                Vector3 ray = Input.mousePosition;
                // Uses the camera's absolute z as the depth for ScreenToWorldPoint. A
                // zero-direction Raycast2D is then a point test at that world position.
                ray.z = (Mathf.Abs(Camera.main.transform.position.z));
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(ray), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    hitObj = hit.collider.gameObject;
                }

            }

            else if (Input.GetMouseButton(0))
            {
                // Without a collider under the press, holding and moving does nothing.
                if (hitObj != null)
                {


                    var deltaV = Input.mousePosition - lastDeltaV;
                    lastDeltaV = Input.mousePosition;
                    // Example: frame deltas of (3,2) and then (6,0) latch isCanMove on the second
                    // frame, because 6 >= 5 on x.
                    if (Math.Abs(deltaV.x) >= Mindelta || Math.Abs(deltaV.y) >= Mindelta)
                    {
                        isCanMove = true;
                    }
                    if (isCanMove)
                    {
                        // Creates the clone once per drag, and only when the cursor is over a
                        // Tool-tagged object on the Tool layer this frame.
                        if (content != null && tempObj == null)
                        {
                            Vector3 ObjectScreenPoint = Camera.main.WorldToScreenPoint(transform.position);


                            Vector3 screenPos = Input.mousePosition;
                            screenPos.z = (Mathf.Abs(Camera.main.transform.position.z));
                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPos), Vector2.zero, 1000);

                            if (hit.collider != null)
                            {
                                // Checked with an unfiltered raycast, so the drag starts only if
                                // the topmost collider under the cursor is still the one pressed.
                                if (hit.collider.gameObject == hitObj)
                                {
                                    //创建临时物体
                                    tempObj = Instantiate(content, Canvas_Main.instance().transform);
                                    if (tempObj.transform.childCount > 0)
                                    {
                                        // Strips the clone's children so only its own image is
                                        // dragged. Destroy takes effect at the end of the frame,
                                        // so iterating the transform here still visits every
                                        // child.
                                        foreach (Transform child in tempObj.transform)
                                        {
                                            Destroy(child.gameObject);
                                        }
                                    }
                                    tempObj.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                                    tempObj.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                                    // Stops player movement for the length of the drag; it is
                                    // handed back on release or cleanup only when no stage is
                                    // active.
                                    PlayerManager.Instance.playerStopCtl(false);
                                    tempObj.GetComponent<RectTransform>().localScale = new Vector3(0.8f, 0.8f, 1);
                                    tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                                    // With the collider disabled, later raycasts pass through the
                                    // clone to whatever lies beneath it.
                                    tempObj.GetComponent<Collider2D>().enabled = false;
                                    // Copies the item data onto the clone; the drop handlers read
                                    // the clone's tool id.
                                    tempObj.GetComponent<Tool>().tool = content.GetComponent<Tool>().tool;
                                }
                            }
                        }
                        if (tempObj != null)
                        {
                            // The clone is drawn at the cursor, at the screen depth of this
                            // manager's own transform. The hit test uses the camera-distance
                            // depth.
                            Vector3 ObjectScreenPoint = Camera.main.WorldToScreenPoint(transform.position);

                            Vector3 screenPos1 = Input.mousePosition;
                            screenPos1.z = (Mathf.Abs(Camera.main.transform.position.z));
                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPos1), Vector2.zero, 1000);


                            Vector3 screenPos = Input.mousePosition;
                            screenPos.z = ObjectScreenPoint.z;
                            tempObj.transform.position = Camera.main.ScreenToWorldPoint(screenPos);
                            if (hit.collider != null)
                            {

                                // The third-person and first-person branches are the same. In any
                                // other scene type the tint is left as it was.
                                if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.thirdPerson)
                                {
                                    // White means the drop would act: any interaction point, or a
                                    // different tool. The same tool or any other tag shows grey.
                                    switch (hit.collider.tag)
                                    {
                                        case "InteractPoint":
                                            tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                            break;
                                        case "Tool":
                                            string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                            // Assumes every collider tagged "Tool" carries a Tool
                                            // component with a non-null tool.
                                            string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                            if (sidStr != acidStr)
                                            {

                                                tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                            }
                                            else
                                            {
                                                tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);

                                            }

                                            break;
                                        default:
                                            tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                                            break;
                                    }

                                }
                                else if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.firstPerson)
                                {
                                    switch (hit.collider.tag)
                                    {
                                        case "InteractPoint":
                                            tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                                            break;
                                        case "Tool":
                                            string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                            string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                            if (sidStr != acidStr)
                                            {

                                                tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                                            }
                                            else
                                            {
                                                tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                                            }
                                            break;
                                        default:
                                            tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                                            break;
                                    }

                                }

                            }
                            else
                            {
                                // Over empty space the clone is greyed. On this path the backpack
                                // is hidden only here, not when the clone is created.
                                tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                                BackPackManager.Instance.backpack.SetActive(false);

                            }
                        }
                    }
                }
            }
            //检测到鼠标弹起
            else if (Input.GetMouseButtonUp(0))
            {
                // A release without a clone is ignored, so clicks and short presses trigger
                // nothing.
                if (tempObj != null)
                {
                    //记录物体拖到的位置

                    Vector3 screenPos = Input.mousePosition;
                    screenPos.z = (Mathf.Abs(Camera.main.transform.position.z));
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPos), Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.thirdPerson)
                        {
                            switch (hit.collider.tag)
                            {
                                case "InteractPoint":
                                    // A drop on an interaction point passes the tool id, the
                                    // point's iid and the point's object to UseItem.
                                    string sid = tempObj.GetComponent<Tool>().tool.id;
                                    string aid = hit.transform.GetComponent<InteractPoint>().iid;
                                    MainManager.instance().UseItem(sid, aid, hit.transform.gameObject);
                                    break;
                                case "Tool":
                                    string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                    string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                    // A tool dropped onto a tool with the same id does nothing.
                                    // Different ids are sent to ComposeItem as (dragged, target).
                                    if (sidStr != acidStr)
                                        MainManager.instance().ComposeItem(sidStr, acidStr);
                                    break;
                                default:
                                    break;
                            }

                        }
                        else if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.firstPerson)
                        {
                            switch (hit.collider.tag)
                            {
                                case "InteractPoint":
                                    string sid = tempObj.GetComponent<Tool>().tool.id;
                                    string aid = hit.transform.GetComponent<InteractPoint>().iid;
                                    MainManager.instance().UseItem(sid, aid, hit.transform.gameObject);
                                    break;
                                case "Tool":
                                    string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                    string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                    if (sidStr != acidStr)
                                        MainManager.instance().ComposeItem(sidStr, acidStr);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Teardown runs whether or not the drop landed on anything. isCanMove and
                    // hitObj must be cleared so the next press starts fresh.
                    isCanMove = false;
                    hitObj = null;
                    Destroy(tempObj.gameObject);
                    // Player control comes back only when StageManager has no active stage.
                    if (StageManager.instance().stage == null)
                    {
                        PlayerManager.Instance.playerStopCtl(true);
                    }
                    BackPackManager.Instance.backpack.SetActive(true);

                }
            }
        }
    }
    /// <summary>
    /// fingerId of the touch that owns the current mobile drag, or -1 when no drag is active.
    /// </summary>
    private int moveTocID = -1;
    /// <summary>
    /// 移动平台的输入
    /// </summary>
    private void moblieInputUpdate(GameObject tar, Touch touch)
    {
        // Only Moved, Ended and Canceled are handled. A drag starts on the first Moved frame over
        // a tool; Began and Stationary do nothing.
        if (touch.phase == TouchPhase.Moved)
        {
            if (tar != null)
            {
                // Claims the drag for this finger. The hidden backpack and the player stop last
                // until Ended, Canceled or desBagUI.
                if (tempObj == null)
                {

                    tempObj = Instantiate(tar, Canvas_Main.instance().transform);
                    if (tempObj.transform.childCount > 0)
                    {
                        foreach (Transform child in tempObj.transform)
                        {
                            Destroy(child.gameObject);
                        }
                    }
                    // The clone sits above the finger by Screen.height times TouchSkewingSpeed.
                    // For example, a factor of 0.1 on a 1080-pixel-high screen lifts it 108
                    // pixels.
                    tempObj.transform.position = new Vector3(touch.position.x, touch.position.y + Screen.height * ConstPara.instance().TouchSkewingSpeed, 0);
                    tempObj.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
                    tempObj.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
                    PlayerManager.Instance.playerStopCtl(false);
                    // Shown at 1.2 scale here, against 0.8 on the mouse path.
                    tempObj.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1);
                    tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                    tempObj.GetComponent<Collider2D>().enabled = false;
                    tempObj.GetComponent<Tool>().tool = tar.GetComponent<Tool>().tool;
                    BackPackManager.Instance.backpack.SetActive(false);
                    moveTocID = touch.fingerId;
                }
            }
            // Runs on every Moved frame of the owning finger, including the frame that created the
            // clone.
            if (tempObj != null)
            {
                Vector3 ObjectScreenPoint = Camera.main.WorldToScreenPoint(transform.position);

                
                Vector3 screenPos = new Vector3(touch.position.x, touch.position.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                screenPos.z = ObjectScreenPoint.z;
                tempObj.transform.position = Camera.main.ScreenToWorldPoint(screenPos);
                // The hit test uses the same offset point as the clone, so the target is whatever
                // lies under the clone rather than under the finger.
                Vector3 screenPos1 = new Vector3(touch.position.x, touch.position.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                screenPos1.z = (Mathf.Abs(Camera.main.transform.position.z));
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPos1), Vector2.zero, 1000);
                // Unlike the mouse path, a hit on any other tag leaves the current tint unchanged.
                // Only a miss forces grey.
                if (hit.collider != null && tempObj != null)
                {

                    if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.thirdPerson)
                    {
                        switch (hit.collider.tag)
                        {
                            case "InteractPoint":
                                tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                                break;
                            case "Tool":

                                string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                string acidStr = hit.transform.GetComponent<Tool>().tool.id;

                                if (sidStr != acidStr)
                                {
                                    tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                }
                                else
                                {
                                    tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);

                                }
                                break;
                            default:
                                break;
                        }

                    }
                    else if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.firstPerson)
                    {
                        switch (hit.collider.tag)
                        {
                            case "InteractPoint":
                                tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);

                                break;
                            case "Tool":
                                string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                if (sidStr != acidStr)
                                {
                                    tempObj.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                }
                                else
                                {
                                    tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);

                                }
                                break;
                            default:
                                break;
                        }

                    }

                }
                else
                {
                    tempObj.GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                }
            }
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            // The drop is resolved at the offset point, matching what the clone was over on the
            // last Moved frame.
            if (tempObj != null)
            {
                Vector3 screenPos1 = new Vector3(touch.position.x, touch.position.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                screenPos1.z = (Mathf.Abs(Camera.main.transform.position.z));
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(screenPos1), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.thirdPerson)
                    {
                        switch (hit.collider.tag)
                        {
                            case "InteractPoint":
                                string sid = tempObj.GetComponent<Tool>().tool.id;
                                string aid = hit.transform.GetComponent<InteractPoint>().iid;
                                MainManager.instance().UseItem(sid, aid, hit.transform.gameObject);
                                break;
                            case "Tool":
                                string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                if (sidStr != acidStr)
                                {
                                    // Same rule as the mouse path: identical ids are not composed.
                                    MainManager.instance().ComposeItem(sidStr, acidStr);
                                }
                                break;
                            default:
                                break;
                        }

                    }
                    else if (Singleton<DataManager>.Instance.save.sceneType == ConstPara.GameMode.firstPerson)
                    {
                        switch (hit.collider.tag)
                        {
                            case "InteractPoint":
                                string sid = tempObj.GetComponent<Tool>().tool.id;
                                string aid = hit.transform.GetComponent<InteractPoint>().iid;
                                MainManager.instance().UseItem(sid, aid, hit.transform.gameObject);
                                break;
                            case "Tool":
                                string sidStr = tempObj.GetComponent<Tool>().tool.id;
                                string acidStr = hit.transform.GetComponent<Tool>().tool.id;
                                if (sidStr != acidStr)
                                {
                                    MainManager.instance().ComposeItem(sidStr, acidStr);
                                }
                                break;
                            default:
                                break;
                        }


                    }

                }
            }
            // Teardown also frees the finger, so any touch can start the next drag.
            if (tempObj != null)
            {
                Destroy(tempObj.gameObject);
                if (StageManager.instance().stage == null)
                {
                    PlayerManager.Instance.playerStopCtl(true);
                }
                BackPackManager.Instance.backpack.SetActive(true);
                moveTocID = -1;
            }

        }
        else if (touch.phase == TouchPhase.Canceled)
        {
            // A cancelled touch, for example one taken over by the system, tears down through the
            // shared cleanup without using the item.
            desBagUI();
        }

    }
    /// <summary>
    /// Public teardown that drops any drag in progress without acting on it. It does nothing when
    /// there is no clone. Unlike the release paths, it checks that PlayerManager.Instance exists
    /// before restoring control.
    /// </summary>
    public void desBagUI()
    {
        // The mobile branch frees the owning finger. The Windows branch clears the mouse drag
        // state instead, since each path owns different fields.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (tempObj != null)
            {
                Destroy(tempObj.gameObject);
                if (StageManager.instance().stage == null)
                {
                    if (PlayerManager.Instance != null)
                    {
                        PlayerManager.Instance.playerStopCtl(true);
                    }
                }
                BackPackManager.Instance.backpack.SetActive(true);
                moveTocID = -1;
            }

        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (tempObj != null)
            {
                isCanMove = false;
                hitObj = null;
                Destroy(tempObj.gameObject);
                if (StageManager.instance().stage == null)
                {
                    if (PlayerManager.Instance != null)
                    {
                        PlayerManager.Instance.playerStopCtl(true);
                    }
                }
                BackPackManager.Instance.backpack.SetActive(true);
            }

        }

    }
    //通过屏幕点击物体
    public GameObject getContentByScreenPointTag(GameObject canvas, string tag)
    {
        // A UI raycast through the canvas's GraphicRaycaster at the mouse position, not a physics
        // raycast.
        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = Input.mousePosition;
        //射线识别组件
        GraphicRaycaster gr = canvas.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();
        gr.Raycast(pointerEventData, results);
        if (results.Count == 0)
        {
            return null;
        }
        // Returns the first result whose tag matches, in the order the raycaster lists them, or
        // null if none match.
        foreach (RaycastResult rs in results)
        {
            if (rs.gameObject.tag == tag)
            {
                return rs.gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns the collider object under pressPos only if it is on the named layer and has the
    /// given tag; otherwise it returns null.
    /// </summary>
    public GameObject getContentnPointTag(string tag, string layer, Vector3 pressPos)
    {
        try
        {
            Vector3 v3;
            Vector3 ObjectScreenPoint = Camera.main.WorldToScreenPoint(transform.position);
            v3 = pressPos;

            v3.z = (Mathf.Abs(Camera.main.transform.position.z));
            // The layer mask admits only the named layer, within a distance of 2000. NameToLayer
            // returns -1 for an unknown name, and C# masks the shift count, so 1 << -1 selects
            // layer 31.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(v3), Vector2.zero, 2000, 1 << LayerMask.NameToLayer(layer));
            if (hit.collider != null && hit.collider.tag == tag)
            {

                return hit.collider.gameObject;
            }
            else
            {
                // A collider with the right layer but the wrong tag is logged and treated as no
                // hit.
                if (hit.collider != null)
                {
                    Debug.Log("碰撞到了其他物体:" + hit.collider.tag); ;
                }
                return null;
            }

        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return null;
        }

    }
    /// <summary>
    /// Restores player control when no stage is active, shows the backpack and frees the touch
    /// claim. It leaves any existing clone in place.
    /// </summary>
    public void PlayerChange()
    {
        if (StageManager.instance().stage == null)
        {
            PlayerManager.Instance.playerStopCtl(true);
        }
        BackPackManager.Instance.backpack.SetActive(true);
        moveTocID = -1;
    }
}
