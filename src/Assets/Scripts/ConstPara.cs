/*
 * Central store of shared constants: tuning values, puzzle answers, map-name lists and the enums
 * used across the game. Tuning fields declared without static are reached through the lazily
 * created instance(), while static and const members are read through the class itself. Several
 * enums are saved as numbers or used as array indices, as their comments note, so new members
 * should only be appended and never inserted or reordered.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 常量参数：游戏里通用的枚举、谜题答案和调节数值
/// (global namespace: 62 callers use it without `using Game.Util;`)
/// </summary>
public class ConstPara
{
    private static ConstPara _instance;
    /// <summary>
    /// Creates the object on the first call and hands back the same one after that. There is no
    /// reset, so changes to its fields last for the lifetime of the application.
    /// </summary>
    public static ConstPara instance()
    {
        if (_instance == null)
            _instance = new ConstPara();
        return _instance;
    }

    //////////////////调节数值//////////////////
    public float FadeTime = 0.5f;              //黑屏淡入淡出等待秒数
    public float TouchSpeed = 5f;              //触摸/滑动判定阈值(像素)
    public float TouchSkewingSpeed = 0.1f;     //拖动物体时相对手指上移的屏幕高度比例
    public float JoystickMoveSpeed = 0.1f;     //摇杆满偏时射魂灯每帧移动量
    public int sheHunLightMaxTime = 90;        //射魂灯满油(秒)，与SaveModle.shehunLightCurentPower初值一致
    public int sheHunLightWarningTime = 10;    //剩余多少秒时提示油不多了

    //体力每秒恢复/消耗(fillAmount)，获得道具142后改为0.25与其一半
    public static float addBasicMP = 0.2f;
    /// <summary>
    /// Both are static rather than const, so code can change them at run time. The comment above
    /// gives the raised value after item 142.
    /// </summary>
    public static float reduceBasicMP = 0.2f;

    public const int DaoMoney = 100;                //看广告奖励的刀币
    public const float OperatingRatio = 2f;         //iPhone上(默认30帧)小游戏每帧操作速度加倍
    public const int timeAddtiveHour = 60;          //虚拟一小时对应的现实秒数
    public const int virTimeSpeedUpAddtive = 20;    //加速时的timeScale，分钟步进为其/10

    //货币兑换率 [目标货币, 支付货币] = 换1个目标货币要付的数量
    //按各摊位一局的花费估值(刀15、铜10、旧钿50、新钿200): 刀=10、铜=20、旧钿=4、新钿=1 新钿
    public static readonly float[,] currencyExchangeRate = new float[4, 4]
    {
        { 1f,   0.5f,  2.5f,  10f },
        { 2f,   1f,    5f,    20f },
        { 0.4f, 0.2f,  1f,    4f },
        { 0.1f, 0.05f, 0.25f, 1f },
    };

    //药材(道具106-117)加多少次等于一枚10重的钱币；取10的约数，10/M为整数，才能与钱币配平
    public static readonly int[] yaoCaiAddtiveTenCoinM = new int[12] { 2, 5, 1, 10, 2, 5, 1, 10, 2, 5, 1, 10 };

    //天妈寄坛四个转盘的答案(rotationZ下标0-5)，与新存档的初始{3,1,4,0}每项都不同
    public static readonly int[] tianmajitanAnser = new int[4] { 0, 3, 1, 5 };
    //石画(斧子)：与StonePictureExManager.GameSkip摆放一致
    public static readonly string[] spOrderAnser_gid = new string[] { "0", "1", "2", "3" };
    /// <summary>
    /// Each tid pairs with the gid at the same index, so both arrays must keep equal length and
    /// order; for example, gid "2" pairs with tid "124".
    /// </summary>
    public static readonly string[] spOrderAnser_tid = new string[] { "123", "125", "124", "126" };
    //灵牌：与PaiWeiOrderManager.GameSkip摆放一致
    public static readonly string[] lwOrderAnser_gid = new string[] { "14", "15", "5", "4", "3", "9", "17" };
    /// <summary>
    /// Same index pairing as above: gid "14" goes with tid "90", for seven pairs in all.
    /// </summary>
    public static readonly string[] lwOrderAnser_tid = new string[] { "90", "104", "82", "95", "99", "85", "105" };
    //书架瓷器：按ciqiSp顺序放入格子0-3
    public static readonly string[] cqOrderAnser_gid = new string[] { "0", "1", "2", "3" };
    /// <summary>
    /// Same index pairing: four gids matched to four tids.
    /// </summary>
    public static readonly string[] cqOrderAnser_tid = new string[] { "83", "87", "91", "92" };

    //有灯塔的地图(activeLightTower以地图名为键)与Scene_1_2会刷boss
    public static readonly List<string> spawnBossSpMapName = new List<string> { "Scene_1_1", "Scene_1_2", "Scene_3_16", "Scene_3_17", "Scene_3_18", "Scene_3_19" };
    /// <summary>
    /// These are exact scene-name lists. All four trap maps also appear in the boss list above.
    /// </summary>
    public static readonly List<string> spawnTrapSpMapName = new List<string> { "Scene_3_16", "Scene_3_17", "Scene_3_18", "Scene_3_19" };
    public static readonly List<string> cannotTakeMaskMapName = new List<string> { "Scene_2_27" };

    //////////////////枚举//////////////////
    public enum AudioType { bgm, effect_2D, effect_3D }

    //小游戏id(存为finishedSmallGame的数字)，顺序同GameManager.FinishGame；none=0为非小游戏场景的默认值
    public enum smallGame
    {
        /// <summary>
        /// none takes 0, so electricWire is 1 and huoChaiGame is 39. Inserting a member would shift
        /// every saved number after it.
        /// </summary>
        none,
        electricWire, huarongRoad, musicBox, dianLaZhu_2F, dianLaZhu_3F, phoneCall, changeTV, woodenfishMusic,
        riverCrossing, stamp, RotatDisc, Stir, Weigh, ballance, Unlocking, interchange, sheHunDeng, sliderIceLake,
        lianlianKan, kongMingQi, hanhunShu, pickZhongYao, mishiHuojia, xuanGuan, shadowLightModle, paiWeiOrder,
        ranzhiQuMiMa, splitWater_zaRanQTE, pushBox, lianXian, taoQuan, daBa, tanQiu, duChang, zhaJinHua, pictureEx,
        storyWrite, gunTongMaze, huoChaiGame
    }

    //PC有两种难度(SaveModle.isExchangeDifficult)：剧情=0(可跳过)，另一种在PC上隐藏跳过/提示按钮；
    //其余名字在各小游戏里都是这同一种用法，故同值
    public enum difficultyMode
    {
        /// <summary>
        /// Value 0 is the story mode, and every other name below shares value 1.
        /// </summary>
        juqing = 0,
        normal = 1,
        /// <summary>
        /// These aliases share value 1, so comparing against any of them is the same test.
        /// Enum.ToString on 1 may return any of these names, so this enum should not be stored or
        /// compared by name.
        /// </summary>
        jiandan = normal, simple = normal, nandu = normal, hard = normal, quick = normal, tutorial = normal
    }

    /// <summary>
    /// Award types sent as the first list element of a rewarded-video request, as ChacpterStart
    /// does with nextChacpter.
    /// </summary>
    public enum adAwardType { toolUse, noteDetail, gameSkip, bossStop, nextChacpter, muyuCD, coin }

    //0为有玩家行走的横版场景(MainManager只在0时生成玩家)，hor与thirdPerson是同一种
    public enum GameMode { thirdPerson = 0, hor = thirdPerson, firstPerson = 1 }

    public enum PlayerStatus { walk, run, mask }   //StatusSprites[0]走 [1]跑

    public enum PlayerOver { foreword, chapter_one, chapter_two, chapter_three, boss }

    //语言表下标：exchangeLanguage(0)简体 (1)英文 (2)繁体
    public enum Language { SimplifiedChinese, English, TraditionalChinese }

    public enum teachContent
    {
        horMove, horInterract, firstPersonMove, firstPersonInterract, useItem, itemDetail, fileDetail,
        notebook, run, mask, accessCabinet, stele
    }

    public enum currencyType { dao, tong, oldDian, newDian }   //CurrencyIcon下标

    public enum BankType { LeftBank, RightBank, Ship, UpBank, DownBank, Elevator }

    public enum BalanceType { LeftBank, RightBank, None, BalanceLeft, BalanceRight }

    //炸金花牌型，数值大者赢：单张<对子<顺子<金花<顺金<豹子
    public enum CardType { None, Scatter, TwoCard, Straight, SameColor, SameColorStraight, GoldenFlower }

    //花色0-3由小到大(发牌"牌型从大往小" j=3..0)：方块<梅花<红桃<黑桃
    public enum FlowerType { FangKuai, MeiHua, HongTao, HeiTao }

    //json type默认0；可使用栏(canUse)的道具才能拖去使用(isUseItemEffect要求Backpack)，两者同值
    public enum ToolType { canUse = 0, Backpack = canUse, file = 1, special = 2 }

    public enum saveToolType { normal, advertise, record, life, spw, work }

    //soundEffect: defaultAudio "0"、MuYuAudio "1"(SetMuYuAudio取第1个)，PersonAudio为配音
    public enum TalkingAudioType { defaultAudio, MuYuAudio, PersonAudio }

    /// <summary>
    /// StageManager's camEffect command casts its number directly, so camEffect$2 selects
    /// bossKilling.
    /// </summary>
    public enum cameraEffects { none, oldMovie, bossKilling, shanHui }   //camEffect存档默认"0"

    public enum HalfScreen { leftScreen, rightScreen }

    public enum RoleWalk { grass, nor, room, Snow }   //脚步声 "roleWalk_"+名字

    //连线格通行方向，位值同LianXianGrid注释：1左 2右 4上 8下
    [Flags]
    public enum mazeGrid { left = 0x1, right = 0x2, up = 0x4, down = 0x8 }

    public enum natureType { principal, secondary }   //principal为主要商品，未买完不解锁下一阶段

    public enum stageType { first, second, third, fourth, fifth }

    public enum ChessType { heShang, yaoGuai }   //过河棋子：和尚与妖怪
}
