/*
 * Keeps a side-scrolling chapter map continuous by moving a small set of scene and background
 * transforms around the player. Triggers pass each map point the player reaches to UpdateMap.
 * UpdateMap takes that point's parent as the current scene, shows the neighbour scene one scene
 * width away in the travel direction and hides the others. Two backgrounds leapfrog each other by
 * one background width, and UpdateMapBkIndex records which one the player is on. Awake must run
 * before anything reads instance().
 */
using UnityEngine;

public class MapUpdateChacpter1 : MonoBehaviour
{
    public Transform sceneForst0;
    public Transform sceneForst1;

    public Transform sceneFire;

    public Transform sceneTemple;


    /// <summary>
    /// Width of one scene along x; a neighbour scene is placed exactly this far from the current
    /// scene's position.
    /// </summary>
    float sceneDeltaX = 42.6f;

    public Transform sceneBk0;
    public Transform sceneBk1;

    /// <summary>
    /// Width of one background; the idle background is moved this far past the current one.
    /// </summary>
    float bkDeltaX = 127.9f;

    Transform curentScene;
    Transform curentSceneBk;

    int curentSceneIndex;

    /// <summary>
    /// Edge blockers that follow the shown scenes and snap to boardPosL or boardPosR at the fire
    /// and temple ends.
    /// </summary>
    public Transform boardL;
    public Transform boardR;

    public Transform boardPosL;
    public Transform boardPosR;

	#region  实例化
    /// <summary>
    /// Set in Awake; if several instances wake, the last one wins, and it is null before any Awake.
    /// </summary>
    private static MapUpdateChacpter1 _instance;

    public static MapUpdateChacpter1 instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

	#endregion

    void Start()
    {
        // Start assumes the player begins in the fire scene on the first background.
        curentScene = sceneFire;
        curentSceneBk = sceneBk0;
    }

    void Update()
    {

    }

    private Transform lastMapPoit;
    private Transform bkLNext;
    private Transform bkRNext;
    public void UpdateMap(bool isLeft,Transform mapPoint)
    {
        // Reaching the same map point again does nothing, so repeated trigger calls for one point
        // move scenes only once.
        if(lastMapPoit == mapPoint)
        {
            return;
        }
        lastMapPoit = mapPoint;
        // The point's parent must be one of the four scene roots, otherwise no branch below
        // matches.
        curentScene = mapPoint.parent;

        if(isLeft)
        {
            curentSceneIndex--;
            // Going left from the fire scene adds no scene; the left board snaps to its fixed spot
            // if that spot is active.
            if(curentScene == sceneFire)
            {
                if(boardPosL.gameObject.activeInHierarchy)
                {
                    boardL.position = boardPosL.position;
                }
            }
            else if(curentScene == sceneForst0)
            {
                // Left of a forest comes the temple: the other forest and the fire are hidden, and
                // the temple goes one scene width left, e.g. a forest at x=0 puts the temple at
                // x=-42.6.
                sceneForst1.gameObject.SetActive(false);
                sceneFire.gameObject.SetActive(false);
                sceneTemple.gameObject.SetActive(true);
                sceneTemple.transform.position = curentScene.transform.position - new Vector3(sceneDeltaX,0,0);
            }
            else if(curentScene == sceneForst1)
            {
                sceneForst0.gameObject.SetActive(false);
                sceneFire.gameObject.SetActive(false);
                sceneTemple.gameObject.SetActive(true);
                sceneTemple.transform.position = curentScene.transform.position - new Vector3(sceneDeltaX,0,0);
            }
            else if(curentScene == sceneTemple)
            {
                // Left of the temple comes the fire scene, which is the left end.
                sceneForst0.gameObject.SetActive(false);
                sceneForst1.gameObject.SetActive(false);
                sceneFire.gameObject.SetActive(true);
                sceneFire.transform.position = curentScene.transform.position - new Vector3(sceneDeltaX,0,0);
            }
        }
        else
        {
            curentSceneIndex++;
            if(curentScene == sceneFire)
            {
                // Going right, fire leads into the first forest, and the two forests then
                // alternate to the right.
                sceneTemple.gameObject.SetActive(false);
                sceneForst1.gameObject.SetActive(false);
                sceneForst0.gameObject.SetActive(true);
                sceneForst0.transform.position = curentScene.transform.position + new Vector3(sceneDeltaX,0,0);
            }
            else if(curentScene == sceneForst0)
            {
                sceneTemple.gameObject.SetActive(false);
                sceneFire.gameObject.SetActive(false);
                sceneForst1.gameObject.SetActive(true);
                sceneForst1.transform.position = curentScene.transform.position + new Vector3(sceneDeltaX,0,0);
            }
            else if(curentScene == sceneForst1)
            {
                sceneTemple.gameObject.SetActive(false);
                sceneFire.gameObject.SetActive(false);
                sceneForst0.gameObject.SetActive(true);
                sceneForst0.transform.position = curentScene.transform.position + new Vector3(sceneDeltaX,0,0);
            }
            else if(curentScene == sceneTemple)
            {
                // The temple is the right end, so only the right board snaps to its fixed spot.
                if(boardPosR.gameObject.activeInHierarchy)
                {
                    boardR.position  = boardPosR.position;
                }
            }
        }
        // The player's place inside a 128-unit background period, shifted by 30; e.g. x=85 gives
        // 115, which is over 100. x=-50 gives -20 because C# keeps the sign, and -20 counts as
        // under 10.
        float modX = (PlayerManager.Instance.transform.position.x + 30) % 128;
        // Near a background's left edge while moving left, the idle background goes one background
        // width left of the current one and the left board jumps the same width. The fire end is
        // excluded because nothing lies beyond it.
        if (modX < 10 && isLeft && curentScene != sceneFire)
        {
            //向左 更新背景
            if (curentSceneBk == sceneBk0)
            {
                sceneBk1.transform.position = curentSceneBk.transform.position - new Vector3(bkDeltaX,0, 0);
                bkLNext = sceneBk1;
            }
            else if(curentSceneBk == sceneBk1)
            {
                sceneBk0.transform.position = curentSceneBk.transform.position - new Vector3(bkDeltaX, 0, 0);
                bkLNext = sceneBk0;
            }

            boardL.position -= new Vector3(bkDeltaX,0, 0);
        }
        else if (modX > 100 && !isLeft&& curentScene != sceneTemple)
        {
            //向右 更新背景
            if (curentSceneBk == sceneBk0)
            {
                // Mirror case near the right edge; the temple end is excluded.
                sceneBk1.transform.position = curentSceneBk.transform.position + new Vector3(bkDeltaX, 0, 0);
                bkRNext = sceneBk1;
            }
            else if (curentSceneBk == sceneBk1)
            {
                sceneBk0.transform.position = curentSceneBk.transform.position + new Vector3(bkDeltaX, 0, 0);
                bkRNext = sceneBk0;
            }

            boardR.position += new Vector3(bkDeltaX, 0, 0);
        }
        else if (modX >= 10 && isLeft && curentScene != sceneFire)
        {
            // Otherwise the board steps only one scene width, staying just past the newly shown
            // scene.
            boardL.position -= new Vector3(sceneDeltaX, 0, 0);
        }
        else if (modX <= 100 && !isLeft && curentScene != sceneTemple)
        {
            boardR.position += new Vector3(sceneDeltaX, 0, 0);
        }
        // Called last, after every scene, background and board above has moved.
        PlayerManager.Instance.ConfineTransform(this.gameObject);
    }


    public void UpdateMapBkIndex(Transform mapBk)
    {
        // The trigger sits four levels below its background root, so the fourth ancestor is taken;
        // a shallower hierarchy throws a NullReferenceException here.
        Transform thisBk = mapBk.parent.parent.parent.parent;
        curentSceneBk = thisBk;
    }
}
