/*
 * Runs a ring-throw minigame. An arrow swings between MinRot and MaxRot, holding the mouse fills a
 * charge bar, and releasing tweens Circle along the arrow for charge × CircleMoveSpeed units. When
 * the 2-second tween ends, GameDecide checks whether the ring stopped within Diff of a prize under
 * Awards; a hit fades the prize green, hides it and, in chapter "4", adds its price to the saved
 * currency. DeferPlay then resets for the next throw until MaxPlayIndex throws are used. After
 * that, chapter "3" finishes the game and chapter "4" offers PlayBut, which pays EveryMoney to
 * start a new round. The flags ismove, isrot and isMoney gate input, the arrow swing and the entry
 * fee.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Game.Util;
using UnityEngine.UI;


public class FerruleManager : MonoBehaviour
{

    private FirstPersonScene firstPersonScene;
    public Transform Circle;        //圆圈
    public Transform Arrows;        //箭头
    public Transform ChargeBar;     //积蓄力量条
    public float CircleRotZSpeed = 0.3f;      //圆圈旋转速度
    private float CircleRotZ;       //当前圆圈Z角度
    /// <summary>
    /// Signed per-frame step for the arrow angle; it flips sign at MinRot and MaxRot.
    /// </summary>
    private float CircleRotZIndex;  //益速旋转标记
    public float ChargeBarYSpeed = 2;    //积蓄力量速度
    private float ChargeBarY; //积蓄力量
    /// <summary>
    /// Signed per-frame step for the charge bar, flipping at 0 and 1.
    /// </summary>
    private float ChargeBarYIndex;   //蓄力积蓄速度标记
    public Transform Awards;    //物体
    private bool ismove;    //圆圈是否活动
    public float CircleMoveSpeed = 15;  //圆圈位移速度
    private Vector3 CircleStartPos; //圆圈初始位置
    public float MaxRot = 60;
    public float MinRot = -60;
    private float KnifeMoney;
    public Text KnifeMoneyText;
    public Sprite[] GiftSprites;
    public int[] GiftUnitprice;
    private bool isrot = true;
    /// <summary>
    /// Lets InitGift charge the entry fee once per round; Start and PlayStart set it back to true.
    /// </summary>
    private bool isMoney;
    public int EveryMoney = 200;
    private int Playindex;
    public int MaxPlayIndex = 3;
    public Button PlayBut;
    public float Diff = 0.2f;
    /// <summary>
    /// Multiplies both per-frame steps; it is ConstPara.OperatingRatio on iPhone and 1 elsewhere.
    /// </summary>
    private float OperatingRatio;   //操作速度加速比
    public GameObject BackBut;
    private static FerruleManager _instance;
    public static FerruleManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    private void Start()
    {
        KnifeMoney = Singleton<DataManager>.Instance.save.newDianCurrency.getValue();
        KnifeMoneyText.text = KnifeMoney.ToString();
        firstPersonScene = GetComponent<FirstPersonScene>();
        CircleStartPos = Circle.localPosition;
        PlayBut.onClick.AddListener(PlayGame);
        PlayBut.gameObject.SetActive(false);
        CircleRotZ = MinRot;
        ChargeBarY = 0;
        isMoney = true;

        InitGift();

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            OperatingRatio = ConstPara.OperatingRatio;
        }
        else
        {
            OperatingRatio = 1;
        }

    }

    /// <summary>
    /// Restores every prize, making it visible and white again with its price label. GiftSprites
    /// and GiftUnitprice need at least as many entries as Awards has children. In chapter "4" it
    /// also takes the entry fee, or closes the scene through StageManager when the balance is below
    /// EveryMoney.
    /// </summary>
    public void InitGift()
    {
        if (Awards.childCount > 0)
        {
            for (int i = 0; i < Awards.childCount; i++)
            {
                GameObject _child = Awards.GetChild(i).gameObject;
                _child.GetComponent<SpriteRenderer>().sprite = GiftSprites[i];
                _child.GetComponent<SpriteRenderer>().color = Color.white;
                _child.GetComponentInChildren<Text>().text = GiftUnitprice[i].ToString();
                _child.SetActive(true);
            }
        }

        if (Singleton<DataManager>.Instance.save.chacpter == "4")
        {
            if (KnifeMoney >= EveryMoney)
            {
                if (isMoney)
                {
                    KnifeMoney -= EveryMoney;
                    KnifeMoneyText.text = KnifeMoney.ToString();
                    Singleton<DataManager>.Instance.save.newDianCurrency.setValue(KnifeMoney, true);
                    isMoney = false;
                }
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Singleton<DataManager>.Instance.languageModles["1673"].getContent(Singleton<DataManager>.Instance.language), "");
                StageManager.instance().desFirstPersonScene();
            }
        }



        ismove = false;
        isrot = true;
        BackBut.SetActive(false);
    }

    void Update()
    {

        // Input is read only while the ring is not in flight, and the arrow swings only until the
        // player starts charging.
        if (!ismove)
        {
            ThrowCircle();
        }

        if (isrot)
        {
            CircleRot();
        }

    }


    public void ThrowCircle()
    {
        //圆圈运动
        if (MainManager.instance().UITest((Vector2)Input.mousePosition))
        {
            return;
        }
        if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition))
        {
            return;
        }

        // Holding the button freezes the arrow and charges every frame, and the release frame
        // launches the throw.
        if (Input.GetMouseButton(0))
        {
            isrot = false;
            StoragePower();
        }
        if (Input.GetMouseButtonUp(0))
        {
            CircleMove();
        }

    }

    /// <summary>
    /// CircleRotZIndex starts at 0 and CircleRotZ starts at MinRot, so the first frame sets the
    /// step to +CircleRotZSpeed. With the defaults, a sweep from -60 to 60 takes about 400 frames
    /// at 0.3 per frame.
    /// </summary>
    public void CircleRot()
    {
        //圆圈数值大于上限
        if (CircleRotZ >= MaxRot)
        {
            CircleRotZIndex = -CircleRotZSpeed;
        }
        //圆圈数值小于下限
        else if (CircleRotZ <= MinRot)
        {
            CircleRotZIndex = CircleRotZSpeed;
        }

        CircleRotZ += CircleRotZIndex * OperatingRatio;
        Arrows.localEulerAngles = new Vector3(0, 0, CircleRotZ);
    }

    public void StoragePower()
    {
        //蓄力
        //蓄力数值大于上限
        if (ChargeBarY >= 1)
        {
            // ChargeBarYSpeed is divided by 1000, so the default of 2 moves the bar by 0.002 per
            // frame, about 500 frames from empty to full. The value can overshoot 1 or 0 by one
            // step before turning.
            ChargeBarYIndex = -ChargeBarYSpeed / 1000;
        }
        //蓄力数值小于下限
        else if (ChargeBarY <= 0)
        {
            ChargeBarYIndex = ChargeBarYSpeed / 1000;
        }

        ChargeBarY += ChargeBarYIndex * OperatingRatio;
        ChargeBar.localScale = new Vector3(ChargeBar.localScale.x, ChargeBarY, ChargeBar.localScale.z);
    }

    public void CircleMove()
    {
        ismove = true;
        Playindex++;

        //隐藏箭头
        Arrows.gameObject.SetActive(false);
        // At 0° the ring travels straight up, and positive angles lean it left. For example, at
        // 30° with charge 0.5 and speed 15 it moves by (-3.75, about 6.5). localEulerAngles
        // reports -60 as 300, but sin and cos give the same result.
        float x = -Mathf.Sin(Arrows.localEulerAngles.z * Mathf.Deg2Rad) * ChargeBarY * CircleMoveSpeed;
        float y = Mathf.Cos(Arrows.localEulerAngles.z * Mathf.Deg2Rad) * ChargeBarY * CircleMoveSpeed;
        Vector3 pos = Circle.localPosition + new Vector3(x, y, 0);
        Circle.DOLocalMove(pos, 2).OnComplete(() => {

            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DartThud", false, 1);

            GameDecide();
        });
    }

    /// <summary>
    /// 延迟开始游戏
    /// </summary>
    private void DeferPlay()
    {
        // Puts the ring, arrow and charge bar back to their starting state, counting one throw per
        // CircleMove.
        ismove = false;
        ChargeBarY = 0;
        CircleRotZ = MinRot;
        Circle.localPosition = CircleStartPos;
        isrot = true;
        ChargeBar.localScale = new Vector3(ChargeBar.localScale.x, ChargeBarY, ChargeBar.localScale.z);
        Arrows.gameObject.SetActive(true);
        if (Playindex >= MaxPlayIndex)
        {
            // Once the throw limit is reached, input and the arrow swing stay locked until
            // PlayGame starts a new round.
            ismove = true;
            isrot = false;
            BackBut.SetActive(true);
            if (Singleton<DataManager>.Instance.save.chacpter == "3")
            {
                GameManager.instance().FinishGame(firstPersonScene.sgid, false);
            }
            else if(Singleton<DataManager>.Instance.save.chacpter == "4")
            {
                PlayBut.gameObject.SetActive(true);
            }
        }
    }

    public void PlayGame()
    {
        PlayBut.gameObject.SetActive(false);
        StartCoroutine(PlayStart());
    }

    IEnumerator PlayStart() {
        yield return new WaitForSeconds(0.1f);
        // Re-arms the entry fee and the throw count before InitGift charges and resets the prizes.
        isMoney = true;
        Playindex = 0;
        InitGift();
    }

    /// <summary>
    /// 游戏裁决
    /// </summary>
    public void GameDecide()
    {
        // Only the first prize within range is awarded. The return stops DeferPlay from also
        // running immediately, so in the hit case it runs after the 1-second colour tween.
        foreach (Transform item in Awards)
        {
            if (ValueEquality(item.localPosition, Circle.localPosition))
            {
                item.GetComponent<SpriteRenderer>().DOColor(Color.green, 1).OnComplete(()=> {
                    item.gameObject.SetActive(false);
                    if (Singleton<DataManager>.Instance.save.chacpter == "4")
                    {
                        // The reward is read back from the label that InitGift filled from
                        // GiftUnitprice.
                        int _currency = int.Parse(item.GetComponentInChildren<Text>().text);
                        KnifeMoney += _currency;
                        KnifeMoneyText.text = KnifeMoney.ToString();
                        Singleton<DataManager>.Instance.save.newDianCurrency.setValue(KnifeMoney, true);
                    }

                    DeferPlay();
                });
                return;
            } 
        }

        DeferPlay();
    }

    /// <summary>
    /// 判断数值偏差
    /// </summary>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <returns></returns>
    public bool ValueEquality(Vector3 value1, Vector3 value2)
    {
        // Compares only x and y, with a strict bound. With Diff 0.2, offsets of 0.15 and 0.1 count
        // as a hit, but 0.2 does not.
        if (System.Math.Abs(value1.x - value2.x) < Diff && System.Math.Abs(value1.y - value2.y) < Diff)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
