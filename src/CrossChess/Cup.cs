/*
 * Models one cup in a water-pouring puzzle. Two child parts are scaled to show the current Litre,
 * and the cup rises when selected, tilts to pour, and settles back at its start height. Unit
 * heights are worked out once in Start from the initial y-scales and MaxLitre. The ismove flag
 * blocks new raise or lower calls while a move tween is running. WaterDown ends by calling
 * CupDown, which after landing resets DivideWaterManager's selection and asks it to decide the
 * game.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Game.Util;

public class Cup : MonoBehaviour
{
    public Transform up;
    public Transform down;

    public GameObject PitchOn;

    public Text LitreText;

    public float UpPos;

    public int MaxLitre;

    public int Litre;

    float upLitrePos;

    float downLitrePos;

    Vector3 StartPos;

    //玩家是否需要移动杯子
    bool ismove;

  

    void Start()
    {
        // The height per unit is the full y-scale divided by MaxLitre. For example, a scale of 2
        // with MaxLitre 8 gives 0.25, so Litre 4 scales the part to 1.
        upLitrePos = up.localScale.y / MaxLitre;
        downLitrePos = down.localScale.y / MaxLitre;
        StartPos = transform.localPosition;
        Init();
    }

    public void Init() {
        // Both parts are sized to the current Litre, but only the up part is shown.
        down.localScale = new Vector3(down.localScale.x, Litre * downLitrePos, down.localScale.z);
        up.localScale = new Vector3(up.localScale.x, Litre * upLitrePos, up.localScale.z);
        up.gameObject.SetActive(true);
        down.gameObject.SetActive(false);
        LitreText.gameObject.SetActive(false);
    }

    
    void Update()
    {   

    }

    /// <summary>
    /// 杯子升高准备倒水
    /// </summary>
    public void CupUp() {
        // Calls made during a running move are ignored; the flag clears in the tween's OnComplete.
        if (!ismove) {
            ismove = true;
            LitreText.text = Litre.ToString();
            LitreText.gameObject.SetActive(true);
            PitchOn.SetActive(true);
            transform.DOLocalMoveY(StartPos.y + UpPos, 1.0f).OnComplete(() => {
                ismove = false;
            });
        }
    }
    /// <summary>
    /// 杯子降低
    /// </summary>
    public void CupDown() {
        if (!ismove) {
            ismove = true;
            // The x position snaps back to its start before the cup is lowered.
            transform.localPosition = new Vector3(StartPos.x, transform.localPosition.y, transform.localPosition.z);
            PitchOn.SetActive(false);
            transform.DOLocalMoveY(StartPos.y, 1.0f).OnComplete(() => {
                // The landing sound plays only if the cup has no child named DownDesk.
                if(transform.Find("DownDesk") == null) {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DownDesk");
                }
                LitreText.gameObject.SetActive(false);
                DivideWaterManager.instance().isUpwater = false;
                if (DivideWaterManager.instance().UpCup != null) {
                    DivideWaterManager.instance().UpCup.GetComponent<Cup>().PitchOn.SetActive(false);
                    DivideWaterManager.instance().UpCup.GetComponent<Cup>().LitreText.gameObject.SetActive(false);
                }
                // GameDecide runs before UpCup and DownCup are cleared, so it can still read them.
                DivideWaterManager.instance().GameDecide();
                DivideWaterManager.instance().UpCup = null;
                DivideWaterManager.instance().DownCup = null;
                ismove = false;
            });
        }
    }

    /// <summary>
    /// 倒水
    /// </summary>
    /// <param name="litre"></param>
    public void WaterDown(int litre) {
        Litre -= litre;
        up.localScale = new Vector3(up.localScale.x, Litre * upLitrePos, up.localScale.z);
        LitreText.gameObject.SetActive(false);
        // While pouring, the down part shows and shrinks over 2 seconds as the cup tilts to -90
        // degrees.
        up.gameObject.SetActive(false);
        down.gameObject.SetActive(true);
        down.DOScaleY(downLitrePos * Litre, 2f);
        if(transform.Find("DropWater")== null) {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DropWater");
        }
        transform.DOLocalRotate(new Vector3(0, 0, -90f), 2f).OnComplete(() => {
            // After tilting back over 1 second, the new amount is shown and the cup lowers itself.
            transform.DOLocalRotate(new Vector3(0, 0, 0), 1f).OnComplete(() => {
                LitreText.text = Litre.ToString();
                LitreText.gameObject.SetActive(true);
                CupDown();
            });
            up.gameObject.SetActive(true);
            down.gameObject.SetActive(false);
        });
    }

    /// <summary>
    ///  接水
    /// </summary>
    /// <param name="litre"></param>
    public void WaterUp(int litre) {
        // The up part grows over 2 seconds. The down part is resized at once so it matches if
        // shown later.
        Litre += litre;
        up.DOScaleY(upLitrePos * Litre, 2f).OnComplete(() => {
            LitreText.text = Litre.ToString();
            LitreText.gameObject.SetActive(true);
        });
        PitchOn.SetActive(true);
        down.localScale = new Vector3(down.localScale.x, Litre * downLitrePos, down.localScale.z);
    }
}
