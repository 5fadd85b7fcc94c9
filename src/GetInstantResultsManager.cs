/*
 * Runs a light puzzle in which the chosen tool sets the spotlight's colour and culling mask, and
 * dragging on the object named Column moves the light around it. Holding the light on one of the
 * current colour's target points for LightMaxTime charges the matching eye and records that point
 * in PlayerPos. The game finishes once PlayerPos equals EndPos. Item use arrives through
 * MainManager.useItemDelegate, added in Start and removed in OnDestroy. The skip button either
 * ends the game directly or requests a reward video.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using DG.Tweening;
using System;
using UnityEngine.UI;

public class GetInstantResultsManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;

    public Transform SpotLight;

    public Transform Column;

    public Transform UILight;

    public Color[] LightColors;

    public Sprite[] LightSprites;

    public float Lightheight = 1.5f;

    public Material[] EyeColors;

    public GameObject[] Eyes;

    public float LightMaxTime = 3f;

    /// <summary>
    /// Target points for each colour, compared on x and z only. The list position of a match is
    /// also its index into Eyes.
    /// </summary>
    public List<Vector3> redSpotLightPos;

    public List<Vector3> greenSpotLightPos;

    public List<Vector3> yellowSpotLightPos;

    /// <summary>
    /// One recorded point per colour (slot 0 red, 1 green, 2 yellow), filled by PlayEnd and
    /// compared with EndPos.
    /// </summary>
    public List<Vector3> PlayerPos;

    public List<Vector3> EndPos;

    /// <summary>
    /// Current colour: 0 for the default light, 1 to 3 for the three tools.
    /// </summary>
    private int index = 0;

    /// <summary>
    /// True while an eye is charging.
    /// </summary>
    private bool isTime;

    private float LightTime;

    /// <summary>
    /// Index of the target point last matched by SpotLightPosition.
    /// </summary>
    private int SpotLightPosAtIndex;

    /// <summary>
    /// Eye that finished charging for the current colour, or -1 after LightSet.
    /// </summary>
    private int SpotLightPosIndex;

    /// <summary>
    /// Target currently being charged; it keeps the charge from restarting on every frame of a
    /// drag.
    /// </summary>
    private int SpotIndex;

    private Tween ColorValueChange;

    /// <summary>
    /// Set when a charge completes, so that leaving the target does not reset that eye's material.
    /// </summary>
    private bool ischange = false;

    /// <summary>
    /// Stops drag input once the game is finished or skipped.
    /// </summary>
    private bool isEnd = false;

    public Button SkipBut;

    private static GetInstantResultsManager _instance;

    public static GetInstantResultsManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        // Already finished: only hide the skip button; the item handler is never added.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            return;
        }
        MainManager.instance().useItemDelegate += UseToolEnd;
        SkipBut.onClick.AddListener(SkipDown);

        //指引小游戏跳过横竖屏显示
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.jiandan)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }


    void UseToolEnd(List<object> p)
    {
        // p[0] must be a tool key present in DataManager.Instance.tools.
        ToolModle toolModle = DataManager.Instance.tools[(string)p[0]];

        LightSet(toolModle.id);
    }

    /// <summary>
    /// Maps tool ids to colour slots: 74 gives 1, 76 gives 2, 75 gives 3, anything else gives 0.
    /// Each tool mask is layer 0 plus one more layer (4097 = 1 + 4096, 8193 = 1 + 8192, 16385 = 1 +
    /// 16384); the default mask is layer 0 only.
    /// </summary>
    public void LightSet(string toolID)
    {

        switch (toolID)
        {
            case "74":
                SpotLight.GetComponent<Light>().color = LightColors[1];
                SpotLight.GetComponent<Light>().cullingMask = 4097;
                UILight.GetComponent<SpriteRenderer>().sprite = LightSprites[1];
                index = 1;
                break;
            case "76":
                SpotLight.GetComponent<Light>().color = LightColors[2];
                SpotLight.GetComponent<Light>().cullingMask = 8193;
                UILight.GetComponent<SpriteRenderer>().sprite = LightSprites[2];
                index = 2;
                break;
            case "75":
                SpotLight.GetComponent<Light>().color = LightColors[3];
                SpotLight.GetComponent<Light>().cullingMask = 16385;
                UILight.GetComponent<SpriteRenderer>().sprite = LightSprites[3];
                index = 3;
                break;
            default:
                SpotLight.GetComponent<Light>().color = LightColors[0];
                SpotLight.GetComponent<Light>().cullingMask = 1;
                UILight.GetComponent<SpriteRenderer>().sprite = LightSprites[0];
                index = 0;
                break;
        }
        // A new colour starts with no completed eye, so an eye lit in an earlier colour is not
        // reset when the next charge completes.
        SpotLightPosIndex = -1;
    }

    private void OnDestroy()
    {
        MainManager.instance().useItemDelegate -= UseToolEnd;
    }

    /// <summary>
    /// Eye _Scale value driven by the charge tween and written to the material each frame.
    /// </summary>
    float value;

    int id = 0;
    void Update()
    {

        if (!isEnd)
        {
            SpotLightMove();
        }

        // While charging, apply the tweened scale. After LightMaxTime seconds, record the point,
        // keep this eye lit, return the eye completed earlier in this colour to EyeColors[0], and
        // remember this eye instead.
        if (isTime)
        {
            LightTime += Time.deltaTime;

            Eyes[SpotLightPosAtIndex].GetComponent<MeshRenderer>().material.SetFloat("_Scale", value);
            if (LightTime >= LightMaxTime)
            {
                PlayEnd();
                isTime = false;
                LightTime = 0;
                ischange = true;
                if (SpotLightPosIndex != -1)
                {
                    Eyes[SpotLightPosIndex].GetComponent<MeshRenderer>().material = EyeColors[0];
                }
                SpotLightPosIndex = SpotLightPosAtIndex;
            }
        }
    }

    /// <summary>
    /// Cycles id through 1, 2, 3, 0 and passes it to LightSet as a tool id.
    /// </summary>
    public void CS()
    {
        id = id + 1;
        if (id > 3)
        {
            id = 0;
        }
        LightSet(id.ToString());
    }

    //光柱移动
    public void SpotLightMove()
    {
        // Clicks over UI are ignored.
        if (MainManager.instance().UITest(Input.mousePosition)) return;
        if (MainManager.instance().UITest(Input.mousePosition,Input.mousePosition)) return;


        // On press the light only jumps to the hit point. Judging happens on held frames, and the
        // press frame counts as one.
        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.name == "Column")
                    {
                        // The hit is converted into the hit object's local space. Its x and z
                        // place the light, y is fixed at Lightheight, and the light is then aimed
                        // at Column.
                        Vector3 vec = hit.collider.transform.InverseTransformPoint(hit.point);
                        SpotLight.localPosition = new Vector3(vec.x, Lightheight, vec.z);
                        SpotLight.LookAt(Column);
                    }
                }
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit))
            {
                if (hit.collider != null)
                {
                    if (hit.collider.name == "Column")
                    {
                        Vector3 vec = hit.collider.transform.InverseTransformPoint(hit.point);
                        SpotLight.localPosition = new Vector3(vec.x, Lightheight, vec.z);
                        SpotLight.LookAt(Column);
                        GameJudge();
                    }
                }
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
                
        }
        
        
    }

    //判断镜子位置
    public void GameJudge()
    {
        // With the default light (index 0) nothing is judged.
        if (index == 1)
        {
            SpotLightPos(redSpotLightPos);
        }
        else if (index == 2)
        {
            SpotLightPos(greenSpotLightPos);
        }
        else if (index == 3)
        {
            SpotLightPos(yellowSpotLightPos);
        }
    }

    /// <summary>
    /// Called on every held frame. On a newly reached target it starts charging: it colours the
    /// eye, tweens _Scale from its current value to 1 over LightMaxTime, and plays the charge
    /// sound. Off every target it cancels the charge and, unless that charge had completed, resets
    /// the last matched eye.
    /// </summary>
    public void SpotLightPos(List<Vector3> SpotLightPos)
    {
        if (SpotLightPosition(SpotLightPos))
        {
            if (SpotIndex != SpotLightPosAtIndex)
            {
                isTime = true;
                ischange = false;
                Eyes[SpotLightPosAtIndex].GetComponent<MeshRenderer>().material = EyeColors[index];
                value = Eyes[SpotLightPosAtIndex].GetComponent<MeshRenderer>().material.GetFloat("_Scale");
                if (transform.Find("gemCharge") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "gemCharge", false);
                }
                ColorValueChange = DOTween.To(() => value, x => value = x, 1f, LightMaxTime);
                SpotIndex = SpotLightPosAtIndex;
            }
        }
        else
        {
            // Setting SpotIndex to the completed eye means returning to that eye later does not
            // restart its charge.
            SpotIndex = SpotLightPosIndex;
            isTime = false;
            LightTime = 0;
            ColorValueChange.Kill();
            ColorValueChange = null;
            if (!ischange)
            {
                if (SpotLightPosIndex != SpotLightPosAtIndex)
                    Eyes[SpotLightPosAtIndex].GetComponent<MeshRenderer>().material = EyeColors[0];
            }
            if (transform.Find("gemCharge") != null)
            {
                AudioManager.instance().RecycleObj(transform, "gemCharge");
            }
        }
    }

    /// <summary>
    /// Returns true for the first target within 0.1 on x and z and stores that target's index.
    /// </summary>
    public bool SpotLightPosition(List<Vector3> SpotLightPos)
    {
        for (int i = 0; i < SpotLightPos.Count; i++)
        {
            if (ValueEquality(SpotLight.localPosition, SpotLightPos[i]))
            {
                SpotLightPosAtIndex = i;
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Records the matched point for the current colour, then finishes the game when every EndPos
    /// entry matches PlayerPos.
    /// </summary>
    public void PlayEnd()
    {
        switch (index)
        {
            case 1:
                PlayerPos[index - 1] = redSpotLightPos[SpotLightPosAtIndex];
                break;
            case 2:
                PlayerPos[index - 1] = greenSpotLightPos[SpotLightPosAtIndex];
                break;
            case 3:
                PlayerPos[index - 1] = yellowSpotLightPos[SpotLightPosAtIndex];
                break;
        }

        if (ContainsAll(EndPos, PlayerPos))
        {
            Debug.Log("游戏结束");
            SkipBut.gameObject.SetActive(false);
            GameManager.instance().FinishGame(firstPersonScene.sgid, true);
            isEnd = true;
        }
    }

    /// <summary>
    /// Example: (1.05, 1.5, 2.0) and (1.0, 0, 2.08) differ by 0.05 on x and 0.08 on z, so they
    /// match. y is ignored, and a difference of exactly 0.1 fails.
    /// </summary>
    public bool ValueEquality(Vector3 value1, Vector3 value2)
    {
        float v = 0.1f;
        if (Math.Abs(value1.x - value2.x) < v && Math.Abs(value1.z - value2.z) < v)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Compares entry by entry with Vector3 ==. PlayerPos must be at least as long as EndPos, and
    /// an empty EndPos returns true.
    /// </summary>
    public bool ContainsAll(List<Vector3> puppetValue, List<Vector3> playerValue)
    {
        for (int i = 0; i < puppetValue.Count; i++)
        {
            if (puppetValue[i] != playerValue[i])
            {
                return false;
            }
        }
        return true;
    }

    public void SkipDown()
    {
        // Same rule as the elevator game: a direct skip on Windows only in juqing difficulty, and
        // a reward video request on Android and iPhone.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            List<object> para = new List<object>();
            para.Add(ConstPara.adAwardType.gameSkip);
            para.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(para);
        }
    }

    /// <summary>
    /// Finishes the game without the second argument PlayEnd passes and stops further drag input.
    /// </summary>
    public void GameSkip()
    {
        SkipBut.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid);
        isEnd = true;
    }
}
