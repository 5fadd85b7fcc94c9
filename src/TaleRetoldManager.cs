/*
 * Runs a drag-and-drop picture minigame in which tiles spawned under AtlasParent are dragged onto
 * frames under FrameParent, and the frame's id plus the dropped tiles' Aid values are judged by
 * rule methods reached through TaleDecide. Update polls input every frame through TaleRetold,
 * which uses either a mouse path or a single-finger touch path, and both share oldObj, tempObj and
 * moveTocID to track one drag at a time. The rules spawn or delete tiles, set flags such as
 * isMarried, isBaby and isBabe on TaleAtlas components, and show localized hint lines through
 * Canvas_Main. After any change to the tiles, the FrameOTAtlasPos coroutine lays them out again
 * after a short delay and splits them into pages of MaxAtlasIndex tiles. Successful Restaurant
 * compositions count up TaleIndex until PlayEnd reports the game finished, while SkipDown and
 * GameSkip report it skipped.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaleRetoldManager : MonoBehaviour
{
    /// <summary>
    /// Fetched from this same GameObject in Start; its sgid identifies the minigame, both for the
    /// completion check and for FinishGame.
    /// </summary>
    private FirstPersonScene firstPersonScene;
    /// <summary>
    /// Number of accepted Restaurant compositions; once it reaches MaxTaleIndex, PlayEnd runs.
    /// </summary>
    public int TaleIndex;
    public Transform FrameParent;
    public int MaxTaleIndex = 2;
    public GameObject AtlasProfad;
    public Transform AtlasParent;
    /// <summary>
    /// Sprites indexed by num: 0–2 are the starting tiles, 3–5 come from NewAtlas, and 6–9 from
    /// InsBaby, so InsBaby needs at least ten entries. AtlasName is read in parallel with it.
    /// </summary>
    public List<Sprite> Atlas;
    public string[] AtlasName;
    /// <summary>
    /// Accepted "fid_members" keys for Restaurant, in the format built there (for example
    /// "4_1_4_14").
    /// </summary>
    public List<string> CompositionValue;
    /// <summary>
    /// Dimmed copy of the tile that follows the pointer during a drag, or null when no drag is
    /// running.
    /// </summary>
    private GameObject tempObj;
    /// <summary>
    /// Tile that was pressed; it is hidden while its copy is dragged and shown again if the drop
    /// misses a frame.
    /// </summary>
    private GameObject oldObj;
    public GameObject LeftBut;
    public GameObject RightBut;
    /// <summary>
    /// fingerId that owns the current touch drag; -1 means no finger is locked yet.
    /// </summary>
    private int moveTocID = -1;
    /// <summary>
    /// Tiles per page; layout and paging show children 0..MaxAtlasIndex-1 on the first page and the
    /// rest on the second.
    /// </summary>
    public int MaxAtlasIndex = 5;
    /// <summary>
    /// Local position of AtlasParent taken in Start, restored on each relayout so the list returns
    /// to the first page.
    /// </summary>
    private Vector3 AtlasStartPos;
    public Button Reset;
    public Button SkipBut;
    /// <summary>
    /// Set by the "2_3" composition so MountainForest refuses a second one; InsProfadTale clears
    /// it.
    /// </summary>
    private bool isMeet;

    private static TaleRetoldManager _instance;
    /// <summary>
    /// Returns the component whose Awake ran last; it is null before any Awake.
    /// </summary>
    public static TaleRetoldManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Both arrows stay hidden until FrameOTAtlasPos decides whether a second page exists.
        LeftBut.SetActive(false);
        RightBut.SetActive(false);
        firstPersonScene = transform.GetComponent<FirstPersonScene>();
        //如果小游戏完成则直接跳过
        if (Game.Util.Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString()))
        {
            SkipBut.gameObject.SetActive(false);
            return;
        }
        // The tiles are built before AtlasStartPos is read. This still works because
        // FrameOTAtlasPos only reads AtlasStartPos after its 0.1 s wait.
        InsProfadTale();
        AtlasStartPos = AtlasParent.localPosition;
        Reset.onClick.AddListener(ReturnGame);
        SkipBut.onClick.AddListener(SkipDown);
        // On Android and Windows builds, the skip button is hidden when difficulty has the numeric
        // value 0. On these platforms SkipDown only skips in juqing mode.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if((int)Game.Util.Singleton<DataManager>.Instance.save.difficulty == 0)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
            // Drag and tap handling is polled here rather than through UI events, because tiles
            // and frames are hit with 2D physics raycasts.
            TaleRetold();
    }

    /// <summary>
    /// 生成图片世界
    /// </summary>
    public void InsProfadTale()
    {
        // Rebuilding restarts the tale, so the one-time "2_3" result may happen again.
        isMeet = false;
        if (AtlasParent.childCount > 0)
        {
            // Destroy is deferred to the end of the frame, so childCount does not shrink during
            // this loop and every old tile is visited. The old tiles still count as children until
            // then.
            for (int i = 0; i < AtlasParent.childCount; i++)
            {
                Destroy(AtlasParent.GetChild(i).gameObject);
            }
        }
        // Three starting tiles get Aid 1, 2 and 3, with sprites Atlas[0..2] and labels from
        // AtlasName[0..2]. That index-plus-one rule lets AtlasName[Aid-1] find a tile's name
        // later.
        for (int i = 0; i < 3; i++)
        {
            GameObject newTale = Instantiate(AtlasProfad, AtlasParent);
            newTale.GetComponent<TaleAtlas>().Aid = i + 1;
            newTale.GetComponent<TaleAtlas>().AtlasSprite = Atlas[i];
            newTale.GetComponentInChildren<Text>().text = Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[i]].getContent(Game.Util.Singleton<DataManager>.Instance.language);
        }
        // Layout is deferred to the coroutine, so the tiles just created and the tiles just
        // destroyed have settled first.
        StartCoroutine(FrameOTAtlasPos());
    }

    /// <summary>
    /// 等待一段时间为了让canvas组件能够获取到位置大小
    /// </summary>
    /// <returns></returns>
    public IEnumerator FrameOTAtlasPos()
    {
        // After this wait, objects passed to Destroy in earlier frames are also gone, so
        // childCount counts only live tiles.
        yield return new WaitForSeconds(0.1f);
        if (AtlasParent.childCount > 0)
        {
            for (int i = 0; i < AtlasParent.childCount; i++)
            {
                if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    // Each tile is offset by sprite pixel width / 100 per index. For example, a
                    // 200 px wide sprite gives 2 world units, placing child 3 at AtlasParent.x +
                    // 6. Platforms other than the four listed, such as the Editor, keep their
                    // positions unchanged.
                    float tempF = (AtlasProfad.GetComponent<SpriteRenderer>().sprite.rect.width/100)*i;
                    AtlasParent.GetChild(i).position = new Vector2(AtlasParent.position.x+ tempF, AtlasParent.position.y);
                }
                else if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    // On macOS and iPhone the divisor is 77, which gives wider spacing: 200 px
                    // becomes about 2.6 units per slot.
                    float tempF = (AtlasProfad.GetComponent<SpriteRenderer>().sprite.rect.width / 77) * i;
                    AtlasParent.GetChild(i).position = new Vector2(AtlasParent.position.x + tempF, AtlasParent.position.y);
                }
            }
        }
        // The layout always returns to the first page, so there is nothing to the left.
        LeftBut.SetActive(false);
        //判断是否超出当前界面的总数量
        if (AtlasParent.childCount > MaxAtlasIndex)
        {
            RightBut.SetActive(true);
            AtlasParent.localPosition = AtlasStartPos;
            for (int i = 0; i < MaxAtlasIndex; i++)
            {
                AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
                AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(true);
            }
            for (int i = MaxAtlasIndex; i < AtlasParent.childCount; i++)
            {
                AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
                AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(false);
            }
        }
        else
        {
            // Everything fits on one page, so every tile is enabled and no arrow shows.
            RightBut.SetActive(false);
            AtlasParent.localPosition = AtlasStartPos;
            for (int i = 0; i < AtlasParent.childCount; i++)
            {
                AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
                AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 获取当前组合的数量字符串
    /// </summary>
    /// <param name="members"></param>
    /// <returns></returns>
    public string GetMemberString(List<int> members)
    {
        // The caller's list is sorted in place, so after this call members[0] is the smallest Aid
        // for every caller. The first two values are joined with no separator and later ones get a
        // leading "_". Examples: [3,1,2] gives "12_3", [4] gives "4", [4,1] gives "14".
        members.Sort();
        string member = "";
        for (int i = 0; i < members.Count; i++)
        {
            if (i >= 2)
            {
                member += "_" + members[i];
            }
            else
            {
                member += members[i];
            }
        }
        return member;
    }

    /// <summary>
    /// 图片反应变化
    /// </summary>
    /// <param name="fid"></param>
    /// <param name="index"></param>
    public void CompositionAtlasSprite(string fid, int index)
    {
        // Every frame whose TaleFrame.Fid matches gets Atlas[index] on the first child of its
        // AtlasSprites, and every other child has its sprite cleared. The frame then shows the
        // single resulting picture.
        foreach (Transform child in FrameParent)
        {
            if (child.GetComponent<TaleFrame>().Fid == fid)
            {
                for (int i = 0; i < child.GetComponent<TaleFrame>().AtlasSprites.childCount; i++)
                {
                    if (i == 0)
                    {
                        child.GetComponent<TaleFrame>().AtlasSprites.GetChild(i).GetComponent<SpriteRenderer>().sprite = Atlas[index];
                    }
                    else
                    {
                        child.GetComponent<TaleFrame>().AtlasSprites.GetChild(i).GetComponent<SpriteRenderer>().sprite = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 构图合成
    /// </summary>
    /// <param name="fid"></param>
    /// <param name="members"></param>
    public void TaleDecide(string fid, List<int> members)
    {
        // Frame id picks the rule set; an unknown id does nothing and shows no hint.
        switch (fid)
        {
            case "0":
                Battlefield(fid, members);
                break;
            case "1":
                GetMarried(fid, members);//进入房间
                break;
            case "2":
                MountainForest(fid, members);//语言交际
                break;
            case "3":
                NewBaby(fid, members);
                break;
            case "4":
                Restaurant(fid, members);
                break;
            default:
                break;
        }
    }

    #region 战场
    public void Battlefield(string fid, List<int> members)
    {
        // With fid "0", a lone tile 4 becomes key "0_4" in NewAtlas. A lone 6 only shows hint
        // 1684. Anything else deletes members[0], the smallest Aid after the sort inside
        // GetMemberString, shows hint 1674 and relays out the tiles.
        if (GetMemberString(members) == "4")
        {
            NewAtlas(fid, members);
        }
        else if (GetMemberString(members) == "6")
        {
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
        }
        else
        {
            DeleteAtlas(members[0]);
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1674"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
            StartCoroutine(FrameOTAtlasPos());
        }
    }
    #endregion

    #region 语言交际
    public void MountainForest(string fid, List<int> members)
    {
        // With fid "2", tile 1 alone becomes "2_1", and tile 3 alone becomes "2_3" but only while
        // isMeet is false. Every other combination only shows hint 1684.
        switch (GetMemberString(members))
        {
            case "1":
                NewAtlas(fid, members);
                break;
            case "3":
                if (!isMeet)
                {
                    NewAtlas(fid, members);
                }
                else
                {
                    Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                }
                break;
            default:
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                break;
        }
    }

    #endregion

    #region 食堂

    public void Restaurant(string fid, List<int> members)
    {
        // The combination must first pass OneFamily, then its full key such as "4_1_4_14" must
        // appear in CompositionValue. Failing the list shows 1726, and failing OneFamily shows
        // 1684.
        if (OneFamily(members))
        {
            string memberString = fid + "_" + GetMemberString(members);
            if (CompositionValue.Contains(memberString))
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1683"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                TaleIndex++;
                // Every tile in the accepted combination is removed before relayout.
                for (int i = 0; i < members.Count; i++)
                {
                    DeleteAtlas(members[i]);
                }
                StartCoroutine(FrameOTAtlasPos());
                // With the default MaxTaleIndex of 2, the second accepted combination ends the
                // game.
                if (TaleIndex >= MaxTaleIndex)
                {
                    PlayEnd();
                }
            }
            else
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1726"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
            }
        }
        else
        {
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
        }
    }

    /// <summary>
    /// 是否为一家三口
    /// </summary>
    /// <param name="members"></param>
    /// <returns></returns>
    public bool OneFamily(List<int> members)
    {
        // Needs at least three entries, because members[2] throws ArgumentOutOfRangeException with
        // fewer. After sorting, the third Aid must equal the first two written side by side. For
        // example, [14,1,4] sorts to [1,4,14], and "1"+"4" equals "14", which is the Aid InsBaby
        // gives the child of 1 and 4. Entries after the third are ignored.
        members.Sort();
        if (members[0].ToString() + members[1].ToString() == members[2].ToString())
        {
            return true;
        }
        return false;
    }

    #endregion
    #region 进入房间
    /// <summary>
    /// 进入房间
    /// </summary>
    /// <param name="fid"></param>
    /// <param name="members"></param>
    public void GetMarried(string fid, List<int> members)
    {
        // Only members[0] and members[1] are paired. The list is not sorted here, so their order
        // is whatever the caller passed. NotMarried returning true means reject: either the pair
        // is 1 and 2, or one of the pair is already married.
        if (NotMarried(members))
        {
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
            return;
        }
        // Tiles created by InsBaby carry isBabe and cannot be paired.
        if (NotBabe(members))
        {
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
            return;
        }
        // Links the two tiles both ways through Marriedid, which ManAndWife checks later.
        for (int i = 0; i < AtlasParent.childCount; i++)
        {
            if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[0])
            {
                AtlasParent.GetChild(i).GetComponent<TaleAtlas>().isMarried = true;
                AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Marriedid = members[1];
            }
            else if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[1])
            {
                AtlasParent.GetChild(i).GetComponent<TaleAtlas>().isMarried = true;
                AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Marriedid = members[0];
            }
        }
        // Builds the message as 1678 + first name + 1679 + second name + 1680. Names come from
        // AtlasName[Aid-1], so Aid 4 reads AtlasName[3], and every Aid must be within the array's
        // length.
        Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1678"].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[members[0] - 1]].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles["1679"].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[members[1] - 1]].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles["1680"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
    }
    /// <summary>
    /// 是否已婚
    /// </summary>
    /// <param name="members"></param>
    /// <returns></returns>
    public bool NotMarried(List<int> members)
    {
        // Despite its name, a true result is a rejection. The pair 1 and 2 is always refused, and
        // so is any member whose tile already has isMarried set.
        if (members.Contains(1) && members.Contains(2))
        {
            return true;
        }
        for (int i = 0; i < members.Count; i++)
        {
            for (int j = 0; j < AtlasParent.childCount; j++)
            {
                if (AtlasParent.GetChild(j).GetComponent<TaleAtlas>().Aid == members[i] && AtlasParent.GetChild(j).GetComponent<TaleAtlas>().isMarried)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 当前元素是否已被婴孩化
    /// </summary>
    /// <param name="members"></param>
    /// <returns></returns>
    public bool NotBabe(List<int> members)
    {
        // True when any member's tile was created by InsBaby; callers treat true as a rejection.
        for (int i = 0; i < members.Count; i++)
        {
            for (int j = 0; j < AtlasParent.childCount; j++)
            {
                if (AtlasParent.GetChild(j).GetComponent<TaleAtlas>().Aid == members[i] && AtlasParent.GetChild(j).GetComponent<TaleAtlas>().isBabe)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region 迎接新生命
    /// <summary>
    /// 生成新生命
    /// </summary>
    /// <param name="fid"></param>
    /// <param name="members"></param>
    public void NewBaby(string fid, List<int> members)
    {
        // Checks run in order: the pair must be married to each other, must differ in Gender, must
        // not already have a child, and must not be children themselves. The first failing check
        // shows hint 1684 and returns.
        if (ManAndWife(members))
        {
            if (Gender(members))
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                return;
            }
            if (NotBaby(members))
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                return;
            }
            if (NotBabe(members))
            {
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                return;
            }
            // Spawns the child, then marks both parents with isBaby so NotBaby refuses them a
            // second time.
            InsBaby(fid, members);
            for (int i = 0; i < AtlasParent.childCount; i++)
            {
                if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[0])
                {
                    AtlasParent.GetChild(i).GetComponent<TaleAtlas>().isBaby = true;
                }
                else if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[1])
                {
                    AtlasParent.GetChild(i).GetComponent<TaleAtlas>().isBaby = true;
                }
            }
            // Same name pattern as GetMarried, with keys 1681 and 1682 around the names.
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1678"].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[members[0] - 1]].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles["1681"].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[members[1] - 1]].getContent(Game.Util.Singleton<DataManager>.Instance.language) + Game.Util.Singleton<DataManager>.Instance.languageModles["1682"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
            StartCoroutine(FrameOTAtlasPos());
        }
        else
        {
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1684"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
        }
    }

    public void InsBaby(string fid, List<int> members)
    {
        int num = 0;
        // This sorts members in place, and the resulting string becomes the child's Aid. With
        // exactly two members there is no underscore, so [4,1] gives "14" and Aid 14. A third
        // member would add "_", and int.Parse would throw FormatException.
        string member = GetMemberString(members);
        // The sprite index follows the first matching parent in the order 1, 4, 5, 6. For example,
        // a pair containing 1 picks Atlas[6] regardless of the partner. If none match, num stays 0
        // and Atlas[0] is used.
        if (members.Contains(1))
        {
            num = 6;
        }
        else if (members.Contains(4))
        {
            num = 7;
        }
        else if (members.Contains(5))
        {
            num = 8;
        }
        else if (members.Contains(6))
        {
            num = 9;
        }
        GameObject newTale = Instantiate(AtlasProfad, AtlasParent);
        newTale.GetComponent<TaleAtlas>().Aid = int.Parse(member);
        newTale.GetComponent<TaleAtlas>().AtlasSprite = Atlas[num];
        // isBabe keeps this tile out of later pairing through NotBabe.
        newTale.GetComponent<TaleAtlas>().isBabe = true;
        newTale.GetComponentInChildren<Text>().text = Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[num]].getContent(Game.Util.Singleton<DataManager>.Instance.language);
        // The frame given as fid shows the child's sprite as the result of the composition.
        CompositionAtlasSprite(fid, num);

    }
    /// <summary>
    /// 是否为夫妻
    /// </summary>
    /// <returns></returns>
    public bool ManAndWife(List<int> members)
    {
        // Only the tile whose Aid equals members[0] is checked. The result is false if that tile
        // is unmarried or married to someone other than members[1]. If no tile has that Aid, the
        // loop finds nothing and the result is true.
        for (int i = 0; i < AtlasParent.childCount; i++)
        {
            if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[0])
            {
                if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().isMarried)
                {
                    if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Marriedid != members[1])
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
        }
        return true;
    }

    /// <summary>
    /// These are fields, not locals, so a member whose tile is not found keeps the gender read in
    /// an earlier call.
    /// </summary>
    int gender0;
    int gender1;

    /// <summary>
    /// 是否为同性
    /// </summary>
    /// <param name="members"></param>
    /// <returns></returns>
    public bool Gender(List<int> members)
    {
        // True means both tiles share the same Gender value, which NewBaby treats as a rejection.
        for (int i = 0; i < AtlasParent.childCount; i++)
        {
            if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[0])
            {
                gender0 = AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Gender;
            }
            else if (AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Aid == members[1])
            {
                gender1 = AtlasParent.GetChild(i).GetComponent<TaleAtlas>().Gender;
            }
        }
        if (gender0 == gender1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 当前元素是否已被婴孩化
    /// </summary>
    /// <param name="members"></param>
    /// <returns></returns>
    public bool NotBaby(List<int> members)
    {
        // True when any member's tile already has isBaby, meaning it has already been a parent in
        // NewBaby.
        for (int i = 0; i < members.Count; i++)
        {
            for (int j = 0; j < AtlasParent.childCount; j++)
            {
                if (AtlasParent.GetChild(j).GetComponent<TaleAtlas>().Aid == members[i] && AtlasParent.GetChild(j).GetComponent<TaleAtlas>().isBaby)
                {
                    return true;
                }
            }
        }
        return false;
    }
    #endregion

    #region 图片新增删除
    /// <summary>
    /// 删除当前图片
    /// </summary>
    /// <param name="aid"></param>
    public void DeleteAtlas(int aid)
    {
        // Removes every tile with this Aid. Because Destroy is deferred, callers start
        // FrameOTAtlasPos, whose wait lets the removal finish before the tiles are counted again.
        foreach (Transform child in AtlasParent)
        {
            if (child.GetComponent<TaleAtlas>().Aid == aid)
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// 生成新的图片
    /// </summary>
    /// <param name="fid"></param>
    /// <param name="members"></param>
    public void NewAtlas(string fid, List<int> members)
    {
        // Keys and results: "0_4" replaces tile 4 with Aid 6 (Atlas[5]), "2_1" replaces tile 1
        // with Aid 4 (Atlas[3]), and "2_3" keeps tile 3 and adds Aid 5 (Atlas[4]). Setting Aid =
        // num + 1 keeps AtlasName[Aid-1] pointing at the new tile's own name.
        string memberString = fid + "_" + GetMemberString(members);
        int num = 0;
        switch (memberString)
        {
            case "0_4":
                DeleteAtlas(members[0]);
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1676"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                GameObject newTale = Instantiate(AtlasProfad, AtlasParent);
                num = 5;
                newTale.GetComponent<TaleAtlas>().Aid = num + 1;
                newTale.GetComponent<TaleAtlas>().AtlasSprite = Atlas[num];
                string temp0 = Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[num]].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                newTale.GetComponentInChildren<Text>().text = temp0;
                CompositionAtlasSprite(fid, num);
                break;
            case "2_1":
                DeleteAtlas(members[0]);
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1675"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                GameObject newTale0 = Instantiate(AtlasProfad, AtlasParent);
                num = 3;
                newTale0.GetComponent<TaleAtlas>().Aid = num + 1;
                newTale0.GetComponent<TaleAtlas>().AtlasSprite = Atlas[num];
                string temp = Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[num]].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                newTale0.GetComponentInChildren<Text>().text = temp;
                CompositionAtlasSprite(fid, num);
                break;
            case "2_3":
                Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["1677"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                GameObject newTale1 = Instantiate(AtlasProfad, AtlasParent);
                num = 4;
                newTale1.GetComponent<TaleAtlas>().Aid = num + 1;
                newTale1.GetComponent<TaleAtlas>().AtlasSprite = Atlas[num];
                string temp1 = Game.Util.Singleton<DataManager>.Instance.languageModles[AtlasName[num]].getContent(Game.Util.Singleton<DataManager>.Instance.language);
                newTale1.GetComponentInChildren<Text>().text = temp1;
                // Blocks MountainForest from producing this result again until InsProfadTale
                // resets it.
                isMeet = true;
                CompositionAtlasSprite(fid, num);
                break;
            default:
                break;
        }
        // Runs even when no case matched, so the tiles are laid out again either way.
        StartCoroutine(FrameOTAtlasPos());
    }
    #endregion

    #region 结束与下一关
    /// <summary>
    /// 播放结尾动画
    /// </summary>
    public void PlayEnd()
    {
        // Turns off frame and tile colliders so the raycasts in TaleRetold hit nothing more, hides
        // both buttons, and reports the game as finished with true. GameSkip does the same but
        // passes false.
        foreach (Transform child in FrameParent)
        {
            child.GetComponent<BoxCollider2D>().enabled = false;
        }
        foreach (Transform child in AtlasParent)
        {
            child.GetComponent<CircleCollider2D>().enabled = false;
        }
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid,true);
    }
    /// <summary>
    /// 返回初始化
    /// </summary>
    public void ReturnGame()
    {
        // Empties every frame, then rebuilds the three starting tiles. Flags stored on the old
        // tiles vanish with them.
        foreach (Transform child in FrameParent)
        {
            child.GetComponent<TaleFrame>().ClearFrame();
        }
        InsProfadTale();
    }
    public void GameSkip()
    {
        foreach (Transform child in FrameParent)
        {
            child.GetComponent<BoxCollider2D>().enabled = false;
        }
        foreach (Transform child in AtlasParent)
        {
            child.GetComponent<CircleCollider2D>().enabled = false;
        }
        SkipBut.gameObject.SetActive(false);
        Reset.gameObject.SetActive(false);
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }
    public void SkipDown()
    {
        // On Android and Windows, the skip happens directly and only in juqing difficulty. On
        // iPhone and macOS, a reward video is requested instead, with a list carrying the gameSkip
        // reward type and this minigame's sgid. Other platforms do nothing.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            if (Game.Util.Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing)
            {
                GameSkip();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)//发送广告类型
        {
            List<object> adType = new List<object>();
            adType.Add(ConstPara.adAwardType.gameSkip);
            adType.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(adType);
        }
    }
    #endregion

    #region 界面移动
    /// <summary>
    /// 界面像左移动
    /// </summary>
    public void LeftMove()
    {
        // Returns to the first page by tweening AtlasParent right over one second. On Android and
        // Windows the shift is width / 100 × MaxAtlasIndex, so a 200 px sprite with 5 per page
        // moves 10 units. On macOS and iPhone it is width / 100 × (MaxAtlasIndex + 1.5), which
        // gives 13 units for the same sprite.
        RightBut.SetActive(true);
        LeftBut.SetActive(false);
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            float tempF = (AtlasProfad.GetComponent<SpriteRenderer>().sprite.rect.width / 100) * MaxAtlasIndex;
            AtlasParent.DOMoveX(AtlasParent.position.x + tempF, 1);
        }
        else if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            float tempF = (AtlasProfad.GetComponent<SpriteRenderer>().sprite.rect.width / 100) * (MaxAtlasIndex+1.5f);
            AtlasParent.DOMoveX(AtlasParent.position.x + tempF, 1);
        }

        // Tiles past the first page lose their collider and label so they cannot be dragged while
        // off screen.
        for (int i = MaxAtlasIndex; i < AtlasParent.childCount; i++)
        {
            AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
            AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(false);
        }
        for (int i = 0; i < MaxAtlasIndex; i++)
        {
            AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
            AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 界面向右移动
    /// </summary>
    public void RightMove()
    {
        // Mirror of LeftMove: shows the second page by moving the same distance left, and swaps
        // which tiles are enabled.
        LeftBut.SetActive(true);
        RightBut.SetActive(false);
        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            float tempF = (AtlasProfad.GetComponent<SpriteRenderer>().sprite.rect.width / 100) * MaxAtlasIndex;
            AtlasParent.DOMoveX(AtlasParent.position.x - tempF, 1);
        }
        else if(Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            float tempF = (AtlasProfad.GetComponent<SpriteRenderer>().sprite.rect.width / 100) * (MaxAtlasIndex + 1.5f);
            AtlasParent.DOMoveX(AtlasParent.position.x - tempF, 1);
        }
        for (int i = MaxAtlasIndex; i < AtlasParent.childCount; i++)
        {
            AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = true;
            AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(true);
        }
        for (int i = 0; i < MaxAtlasIndex; i++)
        {
            AtlasParent.GetChild(i).GetComponent<CircleCollider2D>().enabled = false;
            AtlasParent.GetChild(i).Find("Canvas").gameObject.SetActive(false);
        }
    }
    #endregion

    #region 组合操作

    public void TaleRetold()
    {
        // On iPhone and macOS, any active touch is handled here and the method returns. Only
        // touches from the locked finger, or any finger when none is locked, reach
        // moblieInputUpdate.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer )
        {
            if (Input.touchCount >= 1)
            {
                foreach (var t in Input.touches)
                {
                    // 因为只允许单手指操作需要锁定手指
                    if ((moveTocID != -1 && moveTocID == t.fingerId) || moveTocID == -1)
                        moblieInputUpdate(t);
                }
                return;
            }
        }
        else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The press position is raised to z = |camera z| so that ScreenToWorldPoint puts the
            // point at that distance in front of the camera. A Raycast with a zero direction then
            // tests only that point. What is under the point decides the action: an "atlas" tile
            // is remembered for dragging, a "frame" is cleared, and the LeftMove or RightMove
            // colliders page the list.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 objScreenPos;
                Vector3 mouseScreenPos;
                objScreenPos = Camera.main.WorldToScreenPoint(transform.position);
                mouseScreenPos = Input.mousePosition;
                mouseScreenPos.z = objScreenPos.z;
                Vector3 temp = Input.mousePosition;
                temp.z = Mathf.Abs(Camera.main.transform.position.z);
                Vector3 vec = Camera.main.ScreenToWorldPoint(temp);
                RaycastHit2D hit = Physics2D.Raycast(vec, Vector2.zero, 1000f);
                if (hit.collider != null && hit.collider.tag == "atlas")
                {
                    oldObj = hit.collider.gameObject;
                }
                if (hit.collider != null && hit.collider.tag == "frame")
                {
                    hit.collider.transform.GetComponent<TaleFrame>().ClearFrame();
                }
                if (hit.collider != null && hit.collider.name == "LeftMove")
                {
                    LeftMove();
                }
                if (hit.collider != null && hit.collider.name == "RightMove")
                {
                    RightMove();
                }
            }
            else if (Input.GetMouseButton(0))
            {
                // The drag starts only while the cursor is still over the pressed tile. The copy
                // is parented to this manager, shrunk to 0.8, dimmed, drawn at sorting order 5,
                // has its first child hidden and its mask ignored. Its collider is disabled so
                // raycasts pass through it to the frame underneath.
                if (oldObj != null)
                {
                    if (oldObj != null && tempObj==null)
                    {
                        Vector3 temp0 = Input.mousePosition;
                        temp0.z = Mathf.Abs(Camera.main.transform.position.z);
                        Vector3 vec0 = Camera.main.ScreenToWorldPoint(temp0);
                        RaycastHit2D hit0 = Physics2D.Raycast(vec0, Vector2.zero, 1000f);
                        if (hit0.collider != null && hit0.collider.gameObject == oldObj)
                        {
                            tempObj = Instantiate(oldObj, transform);
                            tempObj.GetComponent<Transform>().localScale = new Vector3(0.8f, 0.8f, 1);
                            tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                            tempObj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                            tempObj.GetComponent<CircleCollider2D>().enabled = false;
                            tempObj.transform.GetChild(0).gameObject.SetActive(false);
                            tempObj.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                            oldObj.SetActive(false);
                        }
                    }
                    if (tempObj != null)
                    {
                        Vector3 objScreenPos;
                        Vector3 mouseScreenPos;
                        objScreenPos = Camera.main.WorldToScreenPoint(transform.position);
                        mouseScreenPos = Input.mousePosition;
                        Vector3 temp0 = Input.mousePosition;
                        temp0.z = Mathf.Abs(Camera.main.transform.position.z);
                        Vector3 vec0 = Camera.main.ScreenToWorldPoint(temp0);
                        RaycastHit2D hit0 = Physics2D.Raycast(vec0, Vector2.zero, 1000f);
                        Vector3 curPos = Input.mousePosition;
                        curPos.z = objScreenPos.z;
                        Vector3 pos = Camera.main.ScreenToWorldPoint(curPos);
                        // Once a copy exists it follows the cursor every frame, at the screen
                        // depth of this manager's transform.
                        tempObj.transform.position = pos;
                        // The copy turns white over any collider and grey elsewhere, as a drop
                        // hint.
                        if (hit0.collider != null && tempObj != null)
                        {
                            tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                        }
                        else
                        {
                            tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Dropping on a "frame" passes the copy to TaleFrame.CompositionAtlas and leaves
                // the original hidden. Any other drop shows the original again. In both cases the
                // copy is destroyed and the pressed tile is forgotten.
                if (tempObj != null)
                {
                    Vector3 temp0 = Input.mousePosition;
                    temp0.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 vec0 = Camera.main.ScreenToWorldPoint(temp0);
                    RaycastHit2D hit0 = Physics2D.Raycast(vec0, Vector2.zero, 1000f);
                    if (hit0.collider != null && hit0.collider.tag == "frame")
                    {
                        hit0.collider.GetComponent<TaleFrame>().CompositionAtlas(tempObj);
                    }
                    else
                    {
                        oldObj.SetActive(true);
                    }
                    if (tempObj != null)
                    {
                        oldObj = null;
                        Destroy(tempObj.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mirrors the mouse logic by touch phase. Positions are read from Input.mousePosition rather
    /// than from the touch itself.
    /// </summary>
    private void moblieInputUpdate(Touch touch)
    {
        if (touch.phase == TouchPhase.Began)
        {
            Vector3 objScreenPos;
            Vector3 mouseScreenPos;
            objScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            mouseScreenPos = Input.mousePosition;
            mouseScreenPos.z = objScreenPos.z;
            Vector3 temp = Input.mousePosition;
            temp.z = Mathf.Abs(Camera.main.transform.position.z);
            Vector3 vec = Camera.main.ScreenToWorldPoint(temp);
            RaycastHit2D hit = Physics2D.Raycast(vec, Vector2.zero, 1000f);
            if (hit.collider != null && hit.collider.tag == "atlas")
            {
                oldObj = hit.collider.gameObject;
            }
            if (hit.collider != null && hit.collider.tag == "frame")
            {
                hit.collider.transform.GetComponent<TaleFrame>().ClearFrame();
            }
            if (hit.collider != null && hit.collider.name=="LeftMove")
            {
                LeftMove();
            }
            if (hit.collider != null && hit.collider.name == "RightMove")
            {
                RightMove();
            }
        }
        else if (touch.phase == TouchPhase.Moved)
        {
            if (oldObj != null)
            {
                if (tempObj == null)
                {
                    Vector3 camPos = Camera.main.WorldToScreenPoint(transform.position);
                    Vector3 temp = Input.mousePosition;
                    temp.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 vec = Camera.main.ScreenToWorldPoint(temp);
                    RaycastHit2D hit = Physics2D.Raycast(vec, Vector2.zero, 1000f);
                    if (hit.collider != null && hit.collider.gameObject == oldObj)
                    {
                        // The copy is placed under the tile's own parent and scaled to 1.2. It is
                        // then locked to this finger so other touches are ignored until release.
                        tempObj = Instantiate(oldObj, oldObj.transform.parent);
                        tempObj.transform.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                        oldObj.SetActive(false);
                        tempObj.GetComponent<Transform>().localScale = new Vector3(1.2f, 1.2f, 1);
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                        tempObj.GetComponent<SpriteRenderer>().sortingOrder = 5;
                        tempObj.GetComponent<CircleCollider2D>().enabled = false;
                        tempObj.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        moveTocID = touch.fingerId;
                        oldObj.SetActive(false);

                    }
                }
                else
                {
                    // The copy is raised above the touch point by Screen.height ×
                    // TouchSkewingSpeed. The raycast uses that same raised point, so the drop
                    // target is where the copy is drawn, not the point under the finger.
                    Vector3 temp = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                    temp.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 vec = Camera.main.ScreenToWorldPoint(temp);
                    tempObj.transform.position = vec;
                    RaycastHit2D hit = Physics2D.Raycast(vec, Vector2.zero, 1000f);
                    if (hit.collider != null)
                    {
                        tempObj.GetComponent<SpriteRenderer>().color = Color.white;
                    }
                    else
                    {
                        tempObj.GetComponent<SpriteRenderer>().color = new Color(0.3f, 0.3f, 0.3f, 1);
                    }
                }
            }
        }
        else if (touch.phase == TouchPhase.Ended)
        {
            if (tempObj != null)
            {
                // Release uses the same raised point as the drag, so the frame under the visible
                // copy receives it.
                Vector3 temp = new Vector3(Input.mousePosition.x, Input.mousePosition.y + Screen.height * ConstPara.instance().TouchSkewingSpeed);
                temp.z = Mathf.Abs(Camera.main.transform.position.z);
                Vector3 vec = Camera.main.ScreenToWorldPoint(temp);
                RaycastHit2D hit = Physics2D.Raycast(vec, Vector2.zero, 1000f);
                if (hit.collider != null && hit.collider.tag == "frame")
                {
                    hit.collider.GetComponent<TaleFrame>().CompositionAtlas(tempObj);
                }
                else
                {
                    oldObj.SetActive(true);
                }
                if (tempObj != null)
                {
                    oldObj = null;
                    Destroy(tempObj.gameObject);
                    // The finger lock is cleared only here. moveTocID is set only when a copy is
                    // created, so a tap without a drag never locks a finger.
                    moveTocID = -1;
                }
            }
        }
    }
    #endregion
}
