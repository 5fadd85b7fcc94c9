/*
 * Runs a shadow puzzle: the player drags the mouse to rotate one of three models until its local
 * rotation comes near any target in that model's list, then the model snaps to the target, slides
 * away and the next one slides in. isRot gates input during these tweens, Index picks the current
 * model, and after the third match the game is reported finished. A skip button, hidden when the
 * game is already finished or on Windows in normal difficulty, either finishes at once (Windows,
 * juqing difficulty) or goes through a rewarded ad on mobile.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 光影
/// </summary>
public class ShadowLightManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    public GameObject[] Modles;
    public Vector3[] EndModleRot;
    public List<Vector3> EndModleRot_Ji;
    public List<Vector3> EndModleRot_Ya;
    public List<Vector3> EndModleRot_E;
    /// <summary>
    /// Target rotation picked by ValueEquality(Vector3, int); GameJudge tweens the model to it.
    /// </summary>
    private Vector3 CoincideRot;
    private int Index;
    private bool isRot = true;
    private Vector3 InputStartPOS;

    public Button SkipBut;
    #region 单例
    /// <summary>
    /// 单例
    /// </summary>
    private static ShadowLightManager _instance;
    public static ShadowLightManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    #endregion 单例

    private void Start()
    {
        // An already finished game stays frozen: no rotation, no skip button, and no model is
        // activated here.
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            isRot = false;
            SkipBut.gameObject.SetActive(false);
            return;
        }
        Index = 0;
        // Only the first model is shown at start; GameJudge reveals the others as the puzzle
        // advances.
        Modles[Index].SetActive(true);
        SkipBut.onClick.AddListener(SkipDown);

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.normal )
            {
                SkipBut.gameObject.SetActive(false);
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (isRot)
        {
            ModleRotation();
        }
    }
    public void ModleRotation()
    {
        // Returns early when either UITest call is true, so no rotation happens that frame.
        if (MainManager.instance().UITest(Input.mousePosition))
        {
            return;
        }
        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }
        if (Input.GetMouseButtonDown(0))
        {

            InputStartPOS = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {

            // The rotation per frame grows with the total drag distance from the press point, not
            // with frame time: a 200 px horizontal drag gives 0.2 degrees per frame around z, and
            // vertical drag turns around x.
            Vector3 v = (Input.mousePosition - InputStartPOS) / 1000;
            Vector3 to = new Vector3(v.y, 0, v.x);

            Modles[Index].transform.Rotate(to);

            // Checked on every held frame, so a match can happen mid-drag.
            GameJudge();
        }
    }
    public void GameJudge()
    {

        if (ValueEquality(Modles[Index].transform.localRotation.eulerAngles, Index))
        {
            Debug.Log("重合");
            if (transform.Find("lightShadowFinish") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "lightShadowFinish");
            }
            // Input stops before the snap tween so dragging can't fight it; it is turned back on
            // only when the next model has slid in.
            isRot = false;
            Modles[Index].transform.DOLocalRotate(CoincideRot, 1).OnComplete(() =>
            {
                // These callbacks read the field Index when they run, so Index - 1 is the model
                // that was just matched.
                Index++;
                // Index runs 0 to 2 over the three models; reaching 3 ends the game with a success
                // result.
                if (Index > 2)
                {
                    Debug.Log("游戏结束");
                    SkipBut.gameObject.SetActive(false);
                    GameManager.instance().FinishGame(firstPersonScene.sgid, true);
                }
                else
                {
                    // The matched model slides out to x -6 and is hidden; the next slides in to x
                    // 0, and input resumes when it arrives.
                    Modles[Index - 1].transform.DOLocalMoveX(-6, 2).OnComplete(() => { Modles[Index - 1].SetActive(false); Debug.Log("下一个"); });
                    Modles[Index].SetActive(true);
                    Modles[Index].transform.DOLocalMoveX(0, 2).OnComplete(() => { isRot = true; });
                }
            });
        }
    }

    /// <summary>
    /// True when x and z each differ by less than 5 degrees; y is ignored.
    /// </summary>
    public bool ValueEquality(Vector3 value1, Vector3 value2)
    {
        float error = 5f;
        if (System.Math.Abs(value1.x - value2.x) < error && System.Math.Abs(value1.z - value2.z) < error)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Picks the target list for model 0, 1 or 2 and returns true on the first entry whose x and z
    /// are within 10 degrees of value, ignoring y. A match also stores that entry in CoincideRot.
    /// Any other index, or an empty list, gives false. eulerAngles are in 0..360, so a target x of
    /// 355 is not matched by 2.
    /// </summary>
    public bool ValueEquality(Vector3 value, int index)
    {
        float error = 10f;
        switch (index)
        {
            case 0:
                for (int i = 0; i < EndModleRot_Ji.Count; i++)
                {
                    if (System.Math.Abs(EndModleRot_Ji[i].x - value.x) < error && System.Math.Abs(EndModleRot_Ji[i].z - value.z) < error)
                    {
                        CoincideRot = EndModleRot_Ji[i];
                        return true;
                    }
                }

                break;
            case 1:
                for (int i = 0; i < EndModleRot_Ya.Count; i++)
                {
                    if (System.Math.Abs(EndModleRot_Ya[i].x - value.x) < error && System.Math.Abs(EndModleRot_Ya[i].z - value.z) < error)
                    {
                        CoincideRot = EndModleRot_Ya[i];
                        return true;
                    }
                }

                break;
            case 2:
                for (int i = 0; i < EndModleRot_E.Count; i++)
                {
                    if (System.Math.Abs(EndModleRot_E[i].x - value.x) < error && System.Math.Abs(EndModleRot_E[i].z - value.z) < error)
                    {
                        CoincideRot = EndModleRot_E[i];
                        return true;
                    }
                }

                break;
            default:
                break;
        }

        return false;
    }
    public void SkipDown()
    {
        // On Windows, skipping happens only in juqing difficulty; other difficulties do nothing
        // here.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Reward payload order: award type first, then the game id.
            List<object> list = new List<object>();
            list.Add(ConstPara.adAwardType.gameSkip);
            list.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(list);
        }
    }
    /// <summary>
    /// Slides the current model out and model 2 in, tweens it to the first E target and reports the
    /// game finished with false. Index is not changed. EndModleRot_E needs at least one entry.
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        Modles[Index].transform.DOLocalMoveX(-6, 2).OnComplete(() => { Modles[Index].SetActive(false); });
        Modles[2].SetActive(true);
        Modles[2].transform.DOLocalMoveX(0, 2).OnComplete(() =>
        {
            isRot = false;
            Modles[2].transform.DOLocalRotate(EndModleRot_E[0], 1).OnComplete(() =>
            {
                GameManager.instance().FinishGame(firstPersonScene.sgid, false);
            });
        });
    }
}
