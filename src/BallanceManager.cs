/*
 * Runs a tilt-maze mini-game. Awake instantiates the maze prefab and finds the ball, the box lid
 * and the maze's inner pieces. Start either shows the already-solved pose and disables itself, or
 * releases the ball under scaled gravity and flies the camera into place. After that 3-second
 * camera move completes, Update passes touch or mouse drags to MazeManager, which tilts the maze
 * around x and z within the MinIndex/MaxIndex limits. GameEnd, GameSkip and ResetGame freeze,
 * finish or restart the ball, and the scene's snow particles are hidden in OnEnable and restored
 * in OnDestroy.
 */
using Game.Util;
using Resource;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BallanceManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;

    /// <summary>
    /// Pitch in degrees for the main camera: set directly in the solved view, and used as a
    /// 1-second tween target otherwise.
    /// </summary>
    public float CameraRot = 40;

    /// <summary>
    /// Multiplier on Physics.gravity for the ball; at 2 the ball falls twice as fast as under scene
    /// gravity.
    /// </summary>
    public float PhysicsIndex = 2;
    /// <summary>
    /// Tilt rate factor. Touch drags tilt RotIndex*0.03 degrees per frame on z and RotIndex*0.05 on
    /// x, which is 0.3 and 0.5 at the default 10; mouse tilt also scales with drag distance.
    /// </summary>
    public float RotIndex = 10;
    /// <summary>
    /// MinIndex and MaxIndex bound tilt as 0–360 Euler angles: angles below 180 are capped at
    /// MinIndex and angles from 180 up are held at or above MaxIndex, so the defaults allow about
    /// ±15 degrees.
    /// </summary>
    public float MinIndex = 15;
    public float MaxIndex = 345;

    [HideInInspector]
    public GameObject Ballance;
    [HideInInspector]
    public GameObject Maze;
    [HideInInspector]
    public Transform BoxCover;

    /// <summary>
    /// The ball's local position, captured in Start before play; ResetGame puts the ball back here.
    /// </summary>
    [HideInInspector]
    public Vector3 NextPos;
    /// <summary>
    /// Mouse press point. Mouse tilt grows with the distance from this point rather than with
    /// frame-to-frame movement, so holding a drag keeps tilting.
    /// </summary>
    Vector3 InputStartPOS;
    float RotSpeed;

    [HideInInspector]
    public Transform MazeBedded;
    public Button SkipBut;

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one returned.
    /// </summary>
    static BallanceManager _instance;

    public static BallanceManager instance() { return _instance; }


    void Awake()
    {
        _instance = this;
        // The maze is the first entry in the shared mini-game prefab list, parented under this
        // object; the three Find calls below depend on child paths inside it.
        Maze = Instantiate(MainManager.instance().smallGameScenePrefab[0], transform);

        Ballance = Maze.transform.Find("Ballance").gameObject;
        BoxCover = Maze.transform.Find("Box/LuoShuang");
        MazeBedded = Maze.transform.Find("Migong");
    }

    private Vector3 oriCamPos;
    private bool isCanMove = false;
    void Start()
    {
        // Saved so OnDestroy can put the camera back where the scene had it.
        oriCamPos = Camera.main.transform.position;

        // Already-solved mini-game: hide and freeze the ball, level the maze, turn off the inner
        // pieces and set the lid to the rotation GameEnd tweens to, then disable this component so
        // Update never runs.
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(CameraRot, 0, 0));
            Ballance.GetComponent<Rigidbody>().isKinematic = true;
            Ballance.SetActive(false);

            Maze.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            foreach (Transform mazeBedded in MazeBedded)
            {
                mazeBedded.gameObject.SetActive(false);
            }


            BoxCover.localRotation = Quaternion.Euler(new Vector3(0, -90, 90));


            this.enabled = false;

            SkipBut.gameObject.SetActive(false);
            return;
        }

        this.enabled = true;
        // Exact float comparison of camera pitch; this 1-second tween runs alongside the 3-second
        // DORotate below.
        if (Camera.main.transform.localRotation.eulerAngles.x != CameraRot)
        {
            Camera.main.transform.DOLocalRotate(new Vector3(CameraRot, 0, 0), 1);
        }


        Ballance.SetActive(true);
        GravityControlHelper.SetGravity(Ballance, Physics.gravity * PhysicsIndex);
        Ballance.GetComponent<Rigidbody>().isKinematic = false;
        
        NextPos = Ballance.transform.localPosition;

        Maze.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        BoxCover.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        Vector3 finishPos = new Vector3(0, 76, 200);
        // The camera jumps to a fixed start point, then over 3 seconds moves to finishPos while
        // pitching to look straight down; input stays locked until the move completes.
        Camera.main.transform.position = new Vector3(0, -210, -150);
        Camera.main.transform.DORotate(new Vector3(90, 0, 0), 3);
        Camera.main.transform.DOMove(finishPos, 3).OnComplete(() =>
        {
            isCanMove = true;
        });

        this.SkipBut.onClick.AddListener(SkipDown);

        // On Windows the skip button is hidden when the saved difficulty equals the enum's default
        // value; SkipDown on Windows only skips in juqing difficulty.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == default(ConstPara.difficultyMode))
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    public void OnEnable()
    {
        // Snow particles are turned off each time this component is enabled; OnDestroy turns them
        // back on.
        WeatherManager.instance().weatherMaker.Snow.transform.Find("SnowFallParticleSystem").gameObject.SetActive(false);
    }

    void Update()
    {
        // Blocks tilt input until the intro camera tween's OnComplete sets isCanMove.
        if (isCanMove == false)
            return;

                MazeManager();
    }


    public void MazeManager()
    {
        // Mobile: only single-finger drags tilt. The drag's sign, not its size, sets the
        // direction, so each moved frame tilts by a fixed step.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Moved)
                {

                    // Horizontal drag tilts around local z. With z at 14.9 and a leftward drag,
                    // RotSpeed is -10 and Rot = 14.9 + 0.3 = 15.2, which is capped to 15. A value
                    // pushed below 0 stays negative here and reads back near 360 next frame.
                    if (Mathf.Abs(Input.touches[0].deltaPosition.x) > 1)
                    {
                        if (Input.touches[0].deltaPosition.x > 1)
                        {
                            RotSpeed = RotIndex;
                        }
                        else if (Input.touches[0].deltaPosition.x < -1)
                        {
                            RotSpeed = -RotIndex;
                        }
                        float Rot = Maze.transform.localRotation.eulerAngles.z - RotSpeed * 0.03f;
                        if (Rot < 180)
                        {
                            if (Rot >= MinIndex)
                            {
                                Rot = MinIndex;
                            }
                        }
                        else
                        {
                            if (Rot <= MaxIndex)
                            {
                                Rot = MaxIndex;
                            }
                        }
                        Maze.transform.localRotation = Quaternion.Euler(new Vector3(Maze.transform.localRotation.eulerAngles.x, Maze.transform.localRotation.eulerAngles.y, Rot));
                    }



                    // Vertical drag tilts around x, read and written as world rotation rather than
                    // local, with the larger 0.05 step and the same limits.
                    if (Mathf.Abs(Input.touches[0].deltaPosition.y) > 1)
                    {
                        if (Input.touches[0].deltaPosition.y > 1)
                        {
                            RotSpeed = RotIndex;
                        }
                        else if (Input.touches[0].deltaPosition.y < -1)
                        {
                            RotSpeed = -RotIndex;
                        }
                        float Rot = Maze.transform.rotation.eulerAngles.x + RotSpeed * 0.05f;
                        if (Rot < 180)
                        {
                            if (Rot >= MinIndex)
                            {
                                Rot = MinIndex;
                            }
                        }
                        else
                        {
                            if (Rot <= MaxIndex)
                            {
                                Rot = MaxIndex;
                            }
                        }
                        Maze.transform.rotation = Quaternion.Euler(new Vector3(Rot, Maze.transform.rotation.eulerAngles.y, Maze.transform.rotation.eulerAngles.z));
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    // Lifting the finger zeroes RotSpeed; the next moved frame sets it again from
                    // the drag sign.
                    RotSpeed = 0;
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Windows: each frame's tilt is proportional to the offset from the press point once
            // that offset passes ConstPara's TouchSpeed threshold.
            if (Input.GetMouseButtonDown(0))
            {
                InputStartPOS = Input.mousePosition;
            }

            if (Input.GetMouseButton(0))
            {
                if (Mathf.Abs(Input.mousePosition.x - InputStartPOS.x) > ConstPara.instance().TouchSpeed)
                {
                    float dragX = Input.mousePosition.x - InputStartPOS.x;
                    // Example: a 200-pixel drag to the right with RotIndex 10 takes 200*10*0.00001
                    // = 0.02 degrees off z every frame while the button is held.
                    float Rot = Maze.transform.localRotation.eulerAngles.z - dragX * RotIndex * 0.00001f;
                    if (Rot < 180)
                    {
                        if (Rot >= MinIndex)
                        {
                            Rot = MinIndex;
                        }
                    }
                    else
                    {
                        if (Rot <= MaxIndex)
                        {
                            Rot = MaxIndex;
                        }
                    }
                    Maze.transform.localRotation = Quaternion.Euler(new Vector3(Maze.transform.localRotation.eulerAngles.x, Maze.transform.localRotation.eulerAngles.y, Rot));

                }


                if (Mathf.Abs(Input.mousePosition.y - InputStartPOS.y) > ConstPara.instance().TouchSpeed)
                {
                    float dragY = Input.mousePosition.y - InputStartPOS.y;
                    // Vertical mouse tilt uses twice the horizontal factor, so a 200-pixel drag
                    // adds 0.04 degrees per frame to x.
                    float Rot = Maze.transform.rotation.eulerAngles.x + dragY * RotIndex * 0.00002f;
                    if (Rot < 180)
                    {
                        if (Rot >= MinIndex)
                        {
                            Rot = MinIndex;
                        }
                    }
                    else
                    {
                        if (Rot <= MaxIndex)
                        {
                            Rot = MaxIndex;
                        }
                    }
                    Maze.transform.rotation = Quaternion.Euler(new Vector3(Rot, Maze.transform.rotation.eulerAngles.y, Maze.transform.rotation.eulerAngles.z));
                }
            }
        }
    }

    public void GameEnd()
    {
        // Freeze and hide the ball, play the unlock sound at the lid, level the maze over 0.5 s
        // and turn the lid over 1 s. Only when the lid tween completes is a successful finish
        // reported and this component disabled.
        Ballance.GetComponent<Rigidbody>().isKinematic = true;
        Ballance.SetActive(false);
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, BoxCover,"openLock");


        Maze.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
        BoxCover.DOLocalRotate(new Vector3(0, -90, 90), 1).OnComplete(() =>
        {
            SkipBut.gameObject.SetActive(false);
            GameManager.instance().FinishGame(firstPersonScene.sgid, true);
            this.enabled = false;
        });
   
    }

    public void ResetGame()
    {
        // Returns the ball to NextPos, levels the maze and lets physics act on the ball again.
        Ballance.transform.localPosition = NextPos;
        Ballance.transform.localRotation = new Quaternion(0, 0, 0,0);
        Maze.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        Ballance.GetComponent<Rigidbody>().isKinematic = false;
    }

    public void GameSkip()
    {
        // Reports the finish with false, then jumps straight to the same end pose Start shows for
        // a solved game, without tweens.
        SkipBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);

        Ballance.GetComponent<Rigidbody>().isKinematic = true;
        Ballance.SetActive(false);

        foreach (Transform mazeBedded in MazeBedded)
        {
            mazeBedded.gameObject.SetActive(false);
        }
        Maze.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

        BoxCover.localRotation = Quaternion.Euler(new Vector3(0, -90, 90));
        this.enabled = false;
    }
    public void SkipDown()
    {
        // Windows skips at once, but only in juqing difficulty. On mobile the skip goes through a
        // rewarded video ad, with the award type and this mini-game's id as parameters.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> par = new List<object>();
            par.Add(ConstPara.adAwardType.gameSkip);
            par.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(par);
        }
    }

    void OnDestroy()
    {
        // Undoes OnEnable's snow change and restarts the particles. The camera is restored only if
        // a main camera still exists during teardown.
        WeatherManager.instance().weatherMaker.Snow.transform.Find("SnowFallParticleSystem").gameObject.SetActive(true);
        WeatherManager.instance().weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<ParticleSystem>().Play();

        if (Camera.main != null)
        {
            Camera.main.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));
            Camera.main.transform.position = oriCamPos;
        }
    }
}
