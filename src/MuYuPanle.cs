/*
 * Runs a timed tapping minigame. Open starts a coroutine that spawns a marker every one to three
 * seconds and slides it across a bar. Each tap on the MuYu button counts and judges the marker
 * held in clickMute as a hit when isInAear is set; both are public fields that this class only
 * reads. Enough hits set a cooldown, drop an item at every interaction point and close the panel.
 * Running out of spawns closes it with a different hint, and Close resets every counter for the
 * next Open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.Util;

public class MuYuPanle : MonoBehaviour
{
    public GameObject content;
    public Animator muyuAtr;

    public GameObject ItemInsPrefab;

    /// <summary>
    /// The win check starts only once nowClick reaches this value, and the round is won only when
    /// successTime reaches it too.
    /// </summary>
    public int needClickTime = 5;

    /// <summary>
    /// Number of markers spawned before the round ends without a win.
    /// </summary>
    public int needSpwanTime = 8;

    public GameObject MutePrefab;

    public Transform MuteBoard;

    public Transform endPos;

    [HideInInspector]
    public bool isInAear = false;

    int nowClick;
    int successTime;

    int nowSpawn;

    /// <summary>
    /// 存储点击的柔钉
    /// </summary>
    [HideInInspector]
    public GameObject clickMute;

    [HideInInspector]
    public bool isGameOver;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    Coroutine spawnCor;
    IEnumerator SpawnMute()
    {
        // Random.Range with ints excludes the upper bound, so the wait is 1, 2 or 3 whole seconds.
        int desTime = Random.Range(1,4);

        yield return new WaitForSeconds(desTime);
        GameObject go = Instantiate(MutePrefab,MuteBoard);
        // The marker slides to endPos's local x in two seconds and is destroyed on arrival.
        go.transform.DOLocalMoveX(endPos.localPosition.x, 2).OnComplete(()=>{
            Object.Destroy(go.gameObject);
        });

        nowSpawn += 1;
        // Each run schedules the next one, forming a chain; e.g. with needSpwanTime 8, the eighth
        // spawn takes the else branch.
        if(nowSpawn < needSpwanTime)
        {
            if(!isGameOver)
            {
                spawnCor = StartCoroutine(SpawnMute());
            }
        }
        else
        {
            // This wait lets the last marker finish its two-second slide before the hint and
            // Close.
            yield return new WaitForSeconds(2);
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1607"].getContent(DataManager.Instance.language),"");
            isGameOver = true;
            Close();
        }
    }

    public void OnClickMuYu()
    {
        if(isGameOver)
        {
            return;
        }
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,Camera.main.transform, "MuYuYin",false,1);
        muyuAtr.SetTrigger("click");
        // Every tap counts, but extra taps never end the round; only successTime decides a win.
        nowClick++;
        if (clickMute != null)
        {
            if (isInAear)
            {
                successTime++;
                clickMute.GetComponent<Image>().color = Color.green;
                clickMute.GetComponent<Animator>().SetTrigger("click");
            }
            else
            {
                clickMute.GetComponent<Image>().color = Color.red;
            }
            // Destroying the marker half a second later leaves time for its colour and animation
            // to show.
            Object.Destroy(clickMute.gameObject,0.5f);
        }

        GameCharge();
    }

    public void GameCharge()
    {
        // Called after each tap; e.g. with needClickTime 5, five hits spread over six taps win on
        // the sixth tap.
        if(nowClick >= needClickTime)
        {
            if(successTime >= needClickTime)
            {
                // Platform is checked first: mobile always sets 240, otherwise normal sets 60 and
                // juqing sets 5, and any other difficulty leaves the cooldown unchanged.
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    DataManager.Instance.save.MuYuCD.setValue(240,true);
                }
                else if(DataManager.Instance.save.difficulty == ConstPara.difficultyMode.normal)
                {
                    DataManager.Instance.save.MuYuCD.setValue(60,true);
                }
                else if(DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
                {
                    DataManager.Instance.save.MuYuCD.setValue(5,true);
                }
                
                //出现道具按钮
                InteractPoint[] points = FindObjectsOfType<InteractPoint>();
                foreach(InteractPoint p in points)
                {
                    // Points without a BoxCollider2D are only logged, because the item is placed
                    // at the collider's bounds centre.
                    if(p != null && p.GetComponent<BoxCollider2D>() != null)
                    {
                        GameObject go = Object.Instantiate(ItemInsPrefab);
                        BoxCollider2D boxCollider = p.GetComponent<BoxCollider2D>();
                        go.transform.position = boxCollider.bounds.center;
                    }
                    else
                    {
                        Debug.Log("交互点赋值有误");
                    }

                }
                
                Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1606"].getContent(DataManager.Instance.language),"");
                isGameOver = true;
                Close();
            }
        }
    }

    public void Open()
    {
        // A positive cooldown blocks the panel and shows a hint instead.
        if (DataManager.Instance.save.MuYuCD.getValue() > 0)
        {
            Canvas_Main.instance().OpenHintLine(DataManager.Instance.languageModles["1608"].getContent(DataManager.Instance.language), "");
            Debug.Log("CD中无法使用");
            return;
        }
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,Camera.main.transform, "click_addtive", false, 1);
        content.SetActive(true);

        spawnCor = StartCoroutine(SpawnMute());
    }

    public void Close()
    {
        //重置
        successTime = 0;
        nowClick = 0;
        isGameOver = false;
        isInAear = false;
        nowSpawn = 0;
        // Stopping the stored coroutine ends the spawn chain, but markers already sliding keep
        // their tweens.
        if (spawnCor != null)
        {
            StopCoroutine(spawnCor);
            spawnCor = null;
        }
        
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D,Camera.main.transform, "click_passive", false, 1);
        content.SetActive(false);
    }
}
