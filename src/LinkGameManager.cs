/*
 * Runs a pair-matching floor puzzle: it lays out a grid of flip tiles, checks flipped pairs, and
 * once every pair is found plays a reveal that turns the tiles in order, slides four centre tiles
 * apart and raises a flagpole before reporting completion to GameManager. Start picks a solved
 * layout for an already finished game or a shuffled one, and wires the skip button.
 * FloorTile.child links each tile to both a PictureParent child and a FloorTileSprites entry;
 * centre tiles use -1 and -2 instead. Other components reach the instance set in Awake through
 * instance(), and GameJudge reads the tiles held in RotObject.
 */
using DG.Tweening;
using Game.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LinkGameManager : MonoBehaviour
{
    public FirstPersonScene firstPersonScene;
    /// <summary>
    /// InsProfab places each sprite here on two tiles, one in each half of the board, which is what
    /// forms the pairs.
    /// </summary>
    public List<Sprite> PictureSprites;
    /// <summary>
    /// Indexed by FloorTile.child; GameJudge and GameSkip copy an entry onto a tile's Back, and
    /// FloorChange later finds tiles by comparing Back with these entries in list order.
    /// </summary>
    public List<Sprite> FloorTileSprites;
    /// <summary>
    /// Only the first four entries get a grid slot and a -1 or -2 tag in the builder switches; any
    /// further entry is appended with no slot or tag.
    /// </summary>
    public Sprite[] CentreBacks;
    public float RotTime = 3f;
    /// <summary>
    /// Both builders append to this list and nothing here clears it; PlayEnd slides and re-enables
    /// its members.
    /// </summary>
    public List<GameObject> CentreObject;
    public Sprite FloorTileBack;
    public Transform PictureParent;
    public GameObject PictureProfad;
    public Transform FloorTileParent;
    public GameObject FloorTileProfad;
    public GameObject Flagpole;
    /// <summary>
    /// GameJudge only compares tiles when this is even; FloorTileChange resets it to 0.
    /// </summary>
    public int RotIndex;
    /// <summary>
    /// Tiles per column in FloorTilePos: child i goes to column i / line and row i % line.
    /// </summary>
    public int line = 4;
    /// <summary>
    /// GameJudge reads entries 0 and 1 as the pair being compared; FloorTileChange empties it after
    /// a match.
    /// </summary>
    public List<GameObject> RotObject = new List<GameObject>();
    public Button SkipBut;

    /// <summary>
    /// Awake overwrites this, so the most recently awakened manager is the one instance() returns.
    /// </summary>
    private static LinkGameManager _instance;
    public static LinkGameManager instance()
    {
        return _instance;
    }
    private void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// Set only by GameSkip, passed to FinishGame at the end of PlayEnd, then cleared.
    /// </summary>
    private bool isSkip;
    // Start is called before the first frame update
    void Start()
    {
        // The finished-game list stores ids as strings, so sgid is cast to int and then to text
        // before the lookup.
        if (DataManager.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SmallGameInsProfab();
            // Height 4 is the same local Y that PlayEnd tweens the flagpole to, so a finished game
            // opens with the pole already raised.
            Flagpole.transform.localPosition = new Vector3(0, 4f, 0);
            Flagpole.SetActive(true);
            foreach (Transform item in PictureParent)
            {
                item.GetComponent<Picture>().enabled = false;
            }
            SkipBut.gameObject.SetActive(false);
        }
        else
        {
            InsProfab();
            Flagpole.transform.localPosition = new Vector3(0, -4f, 0);
            Flagpole.SetActive(false);
            SkipBut.onClick.AddListener(SkipDown);
            // On Windows the button is also hidden when the difficulty value is 0; SkipDown on
            // Windows only acts in juqing mode.
            if ((Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor ) && (int)DataManager.Instance.save.difficulty == 0)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
        
    }
    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// 游戏完成 生成物体位置固定
    /// </summary>
    public void SmallGameInsProfab()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and every old child is queued for removal.
        if (FloorTileParent.childCount > 0)
        {
            for (int i = 0; i < FloorTileParent.childCount; i++)
            {
                Destroy(FloorTileParent.GetChild(i).gameObject);
            }
        }
        if (FloorTileSprites.Count > 0)
        {
            for (int i = 0; i < FloorTileSprites.Count; i++)
            {
                GameObject obj = Instantiate(FloorTileProfad, FloorTileParent);
                obj.GetComponent<FloorTile>().Tile.sprite = FloorTileSprites[i];
                obj.GetComponent<FloorTile>().Back.sprite = FloorTileBack;
                obj.GetComponent<FloorTile>().child = i;
                // The solved layout starts turned 180 degrees about Y; FloorChange is what tweens
                // tiles back to zero rotation.
                obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, -180f, 0));
            }
            for (int i = 0; i < CentreBacks.Length; i++)
            {

                GameObject obj = Instantiate(FloorTileProfad, FloorTileParent);
                CentreObject.Add(obj);
                obj.GetComponent<FloorTile>().Tile.sprite = CentreBacks[i];
                obj.GetComponent<FloorTile>().Back.sprite = CentreBacks[i];
                switch (i)
                {
                    case 0:
                        obj.transform.SetSiblingIndex(5);
                        obj.GetComponent<FloorTile>().child = -1;
                        break;
                    case 1:
                        obj.transform.SetSiblingIndex(6);
                        obj.GetComponent<FloorTile>().child = -1;
                        break;
                    case 2:
                        obj.transform.SetSiblingIndex(9);
                        obj.GetComponent<FloorTile>().child = -2;
                        break;
                    case 3:
                        obj.transform.SetSiblingIndex(10);
                        obj.GetComponent<FloorTile>().child = -2;
                        break;
                    default:
                        break;
                }
            }
            FloorTilePos(FloorTileParent);
        }
    }
    /// <summary>
    /// 实例化游戏物体
    /// </summary>
    public void InsProfab()
    {
        if (FloorTileParent.childCount > 0)
        {
            for (int i = 0; i < FloorTileParent.childCount; i++)
            {
                Destroy(FloorTileParent.GetChild(i).gameObject);
            }
        }
        if (PictureSprites.Count > 0)
        {
            // Two independent permutations place each picture once in each half of the board, in
            // different orders.
            List<int> list1 = RandomInt(0, PictureSprites.Count);
            List<int> list2 = RandomInt(0, PictureSprites.Count);
            for (int i = 0; i < PictureSprites.Count; i++)
            {
                GameObject obj = Instantiate(FloorTileProfad, FloorTileParent);
                obj.GetComponent<FloorTile>().Tile.sprite = PictureSprites[list1[i]];
                obj.GetComponent<FloorTile>().Back.sprite = FloorTileBack;
                obj.GetComponent<FloorTile>().child = i;
            }
            for (int i = 0; i < PictureSprites.Count; i++)
            {
                GameObject obj = Instantiate(FloorTileProfad, FloorTileParent);
                obj.GetComponent<FloorTile>().Tile.sprite = PictureSprites[list2[i]];
                obj.GetComponent<FloorTile>().Back.sprite = FloorTileBack;
                // The second half's child values start at 6, so with six pictures they run 0 to
                // 11, and FloorTileSprites and PictureParent must hold at least twelve entries for
                // GameJudge to index them.
                obj.GetComponent<FloorTile>().child = i + 6;
            }
            for (int i = 0; i < CentreBacks.Length; i++)
            {

                GameObject obj = Instantiate(FloorTileProfad, FloorTileParent);
                CentreObject.Add(obj);
                obj.GetComponent<FloorTile>().Tile.sprite = CentreBacks[i];
                obj.GetComponent<FloorTile>().Back.sprite = CentreBacks[i];
                // Same centre-tile insertion as in SmallGameInsProfab, tagging the inner block
                // with -1 and -2.
                switch (i)
                {
                    case 0:
                        obj.transform.SetSiblingIndex(5);
                        obj.GetComponent<FloorTile>().child = -1;
                        break;
                    case 1:
                        obj.transform.SetSiblingIndex(6);
                        obj.GetComponent<FloorTile>().child = -1;
                        break;
                    case 2:
                        obj.transform.SetSiblingIndex(9);
                        obj.GetComponent<FloorTile>().child = -2;
                        break;
                    case 3:
                        obj.transform.SetSiblingIndex(10);
                        obj.GetComponent<FloorTile>().child = -2;
                        break;
                    default:
                        break;
                }
            }
            FloorTilePos(FloorTileParent);
        }
    }
    /// <summary>
    /// 随机生成数组
    /// </summary>
    /// <param name="minValue"></param>
    /// <param name="maxVaiue"></param>
    /// <returns></returns>
    public List<int> RandomInt(int minValue, int maxVaiue)
    {
        //minValue minValue到maxVaiue的数组
        List<int> list = new List<int>();
        // Rejection sampling: a key is added only if unseen, otherwise a new key is drawn;
        // Random.Range with ints excludes the upper bound, so with minValue 0 and maxVaiue 3 draws
        // of 2, 2, 0, 1 give [2, 0, 1]. The loop needs maxVaiue distinct values from the range,
        // which both calls supply by passing 0 as minValue.
        int key = Random.Range(minValue, maxVaiue);
        while (list.Count != maxVaiue)
        {
            if (!list.Contains(key))
            {
                list.Add(key);
            }
            else
            {
                key = Random.Range(minValue, maxVaiue);
                if (list.Count >= maxVaiue)
                {
                    break;
                }
            }
        }
        return list;
    }
    /// <summary>
    /// 地面生成方块控件位置
    /// </summary>
    /// <param name="Bank">父物体</param>
    public void FloorTilePos(Transform Bank)
    {

        if (Bank.childCount > 0)
        {
            for (int i = 0; i < Bank.childCount; i++)
            {
                //计算宽度
                float width = FloorTileBack.rect.width / 100f * (i / line);
                //计算高度
                float height = FloorTileBack.rect.height / 100f * (i % line);

                Bank.GetChild(i).position = new Vector3(Bank.position.x + width, Bank.position.y + height, Bank.position.z);
                if (i % line == 0)
                {
                    // Children with i % line equal to 0, the bottom row of each column, get
                    // sorting order 3 on both faces.
                    Bank.GetChild(i).GetComponent<FloorTile>().Tile.sortingOrder = 3;
                    Bank.GetChild(i).GetComponent<FloorTile>().Back.sortingOrder = 3;
                }
            }
            // Children were placed in world space around the parent's old pose; moving and tilting
            // the parent afterwards carries them along as one block.
            Bank.localPosition = new Vector3(-7.63f, -3.35f, 10.8f);
            Bank.rotation = Quaternion.Euler(new Vector3(34f, 0f, 0f));
        }

    }
    /// <summary>
    /// 地板旋转
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator FloorTileRot(int index)
    {
        // A zero-second wait defers the flip past the current frame before tiles are searched.
        yield return new WaitForSeconds(0);
        foreach (Transform item in FloorTileParent)
        {
            // Every tile whose child equals index is flipped, so -1 or -2 reaches two centre tiles
            // at once.
            if (item.GetComponent<FloorTile>().child == index)
            {
                item.GetComponent<FloorTile>().FloorTileRot();
            }
        }
    }

    /// <summary>
    /// 地板背面旋转
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator FloorTileBackRot(int index)
    {
        yield return new WaitForSeconds(0);
        foreach (Transform item in FloorTileParent)
        {
            if (item.GetComponent<FloorTile>().child == index)
            {
                item.GetComponent<FloorTile>().FloorTileBackRot();
            }
        }
    }

  

    /// <summary>
    /// 游戏判定
    /// </summary>
    public void GameJudge()
    {
        if (RotIndex % 2 == 0)
        {
            // Tiles from the two halves only share a Tile sprite when they show the same picture,
            // so equal sprites mark a found pair; a mismatch changes nothing here.
            if (RotObject[0].GetComponent<FloorTile>().Tile.sprite == RotObject[1].GetComponent<FloorTile>().Tile.sprite)
            {
                // The tile's child value doubles as the index of its picture under PictureParent,
                // whose Button and Picture are switched off so it cannot be chosen again.
                PictureParent.GetChild(RotObject[0].GetComponent<FloorTile>().child).GetComponent<Button>().enabled = false;
                PictureParent.GetChild(RotObject[1].GetComponent<FloorTile>().child).GetComponent<Button>().enabled = false;
                PictureParent.GetChild(RotObject[0].GetComponent<FloorTile>().child).GetComponent<Picture>().enabled = false;
                PictureParent.GetChild(RotObject[1].GetComponent<FloorTile>().child).GetComponent<Picture>().enabled = false;
                // Setting Back to the tile's FloorTileSprites entry is what lets FloorChange find
                // and turn it during the reveal.
                RotObject[0].GetComponent<FloorTile>().Back.sprite = FloorTileSprites[RotObject[0].GetComponent<FloorTile>().child];
                RotObject[1].GetComponent<FloorTile>().Back.sprite = FloorTileSprites[RotObject[1].GetComponent<FloorTile>().child];

                FloorTileChange();
            }
        }
    }
    /// <summary>
    /// 地板转换
    /// </summary>
    public void FloorTileChange()
    {
        RotObject.Clear();
        RotIndex = 0;
        // isChangeEnd returns true while any Picture is still enabled, so the reveal starts only
        // after the last pair disables its pictures.
        if (!isChangeEnd())
        {
            FloorChange(0);
        }
    }

    /// <summary>
    /// 地板依次翻转
    /// </summary>
    /// <param name="index"></param>
    public void FloorChange(int index)
    {
        foreach (Transform item in FloorTileParent)
        {
            // Tiles turn one FloorTileSprites index at a time: each tween's callback starts the
            // next index, and the last one calls PlayEnd. If no tile matches an index the chain
            // stops there, and if several match, each starts its own chain.
            if (item.GetComponent<FloorTile>().Back.sprite == FloorTileSprites[index])
            {
                if (transform.Find("OpenStoneBoard") == null)
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, item, "OpenStoneBoard"); 
                item.DOLocalRotate(new Vector3(0f, 0, 0f), 0.3f).OnComplete(() =>
                {
                    if (index < FloorTileSprites.Count-1)
                    {
                        FloorChange(index + 1);
                    }
                    else
                    {
                        PlayEnd();
                    }
                });
            }
        }
    }

    public bool isChangeEnd()
    {
        // Disabled Picture components are still returned, which is what lets their enabled flag be
        // checked.
        Picture[] pictures = PictureParent.GetComponentsInChildren<Picture>();
        foreach (Picture item in pictures)
        {
            if (item.enabled == true) return true;
        }
        return false;
    }

    /// <summary>
    /// 游戏结束播放
    /// </summary>
    public void PlayEnd()
    {
        SkipBut.gameObject.SetActive(false);
        foreach (GameObject item in CentreObject)
        {
            // Left centre tiles slide one tile width left and right ones one width right over 1
            // second, opening the inner block.
            if (item.GetComponent<FloorTile>().child == -1)
            {
                item.GetComponent<FloorTile>().Tile.sortingOrder = 0;
                item.GetComponent<FloorTile>().Back.sortingOrder = 0;
                var width = FloorTileBack.rect.width / 100f;
                item.transform.DOLocalMoveX(item.transform.localPosition.x - width, 1f);
                if (item.transform.Find("rotateStoenBoard")== null)
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "rotateStoenBoard");
            }
            else if (item.GetComponent<FloorTile>().child == -2)
            {
                item.GetComponent<FloorTile>().Tile.sortingOrder = 0;
                item.GetComponent<FloorTile>().Back.sortingOrder = 0;
                var width = FloorTileBack.rect.width / 100f;
                item.transform.DOLocalMoveX(item.transform.localPosition.x + width, 1f);
                if (item.transform.Find("rotateStoenBoard") == null)
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "rotateStoenBoard");
            }
        }
        Flagpole.SetActive(true);
        if (Flagpole.transform.Find("OpenStoneDoor") == null)
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Flagpole.transform, "OpenStoneDoor");
        // FinishGame runs only after the 5-second flagpole rise completes, and receives isSkip
        // before it is cleared.
        Flagpole.transform.DOLocalMoveY(4, 5).OnComplete(() =>
        {
            foreach (GameObject item in CentreObject)
            {
                item.SetActive(true);
            }
            GameManager.instance().FinishGame(this.firstPersonScene.sgid,isSkip);
            if (isSkip)
            {
                isSkip = false;
            }
        });
    }

    public void GameSkip()
    {
        // Skipping marks every pair solved at once: all pictures are disabled and every non-centre
        // tile gets its FloorTileSprites back, then PlayEnd runs without the tile-by-tile turning.
        isSkip = true;
        for (int i = 0; i < PictureParent.childCount; i++)
        {
            PictureParent.GetChild(i).GetComponent<Button>().enabled = false;
            PictureParent.GetChild(i).GetComponent<Picture>().enabled = false;
        }
        foreach (Transform item in FloorTileParent)
        {
            if (item.GetComponent<FloorTile>().child >= 0)
            {
                item.GetComponent<FloorTile>().Back.sprite = FloorTileSprites[item.GetComponent<FloorTile>().child];
            }

        }
        PlayEnd();
       
    }
    public void SkipDown()
    {
        // On Windows a skip happens only in juqing difficulty; on Android and iPhone it goes
        // through a reward video request, and other platforms do nothing.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (DataManager.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // The reward request carries the gameSkip award type and this game's sgid.
            List<object> data = new List<object>();
            data.Add(ConstPara.adAwardType.gameSkip);
            data.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(data);
        }
    }

}
