/*
 * Ties a scene object to an interaction record looked up by iid and registers it in MainManager's
 * interactPoints. When the player interacts, it hands StageManager the highest-numbered command
 * whose conditions currently pass. Conditions and removal rules are strings in the record: terms
 * are joined by '%', and each term is a keyword plus arguments joined by '*', checked against the
 * player's save data in DataManager. Init has to run before StartInteract, because it assigns
 * modle and may destroy the point outright; OnDestroy takes the registration back out. Road points
 * can be sealed, which turns off their collider and shows a child seal point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using Math = System.Math;
using Random = System.Random;
using DG.Tweening;

public class InteractPoint : MonoBehaviour
{
    /// <summary>
    /// sealPoint acts only on road points, and refuge points send boss and camera notices before
    /// their stage starts. This class gives normal no special handling.
    /// </summary>
    public enum interactivePointType
    {
        normal,
        road,
        refuge
    }
    public enum interactivePointIconType
    {
        normal,
        check,
        walk,
    }


    /// <summary>
    /// This key is used both for DataManager.Instance.interacts and for MainManager's
    /// interactPoints dictionary.
    /// </summary>
    public string iid;
    public InteractiveModle modle;
    [HideInInspector]
    public string currentCmd;       //当前执行地触发指令
    public interactivePointType type;
    public interactivePointIconType iconType;
    /// <summary>
    /// Awake fetches this collider, and it stays null if the object has no BoxCollider2D, in which
    /// case sealPoint only logs.
    /// </summary>
    BoxCollider2D EventAear;
    /// <summary>
    /// Init sets this at its end even when iid was not found, so sealPoint initializes a seal point
    /// at most once.
    /// </summary>
    [HideInInspector]
    public bool isInited;
    void Awake()
    {
        //特效碰撞器
        EventAear = GetComponent<BoxCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// 初始化，从配置表中获取对应的数据
    /// </summary>
    public void Init()
    {
        // For an unknown iid, modle keeps whatever it already held, the point is not registered,
        // and only a log line is written.
        if (DataManager.Instance.interacts.ContainsKey(iid))
        {
            modle = DataManager.Instance.interacts[iid];

            //判断是否消失(交互点无条件消耗)
            if (isDesPoint())
            {
                // A point whose removal terms are already met is destroyed and never registered.
                // Registration is skipped when the iid key is already present, so the first point
                // with a given iid keeps the entry.
                Destroy(this.gameObject);
            }
            else if (!MainManager.instance().interactPoints.ContainsKey(iid))
                MainManager.instance().interactPoints.Add(iid, this);
        }
        else
        {
            Debug.Log("查无此交互点");
        }
        isInited = true;
    }


    /// <summary>
    /// 初始表现，开始交互
    /// </summary>
    public void StartInteract()
    {
        // Interaction is ignored while any stage is playing, so a second interaction cannot start
        // over a running one.
        if (StageManager.instance().stage != null)
            return;

        if (modle != null)
        {
            // Commands are tested from the last index down, and the first one that passes runs, so
            // later commands take priority. With three commands where 0 and 2 pass, index 2 plays.
            // If none passes, nothing starts.
            for (int i = modle.cmds.Count - 1; i >= 0; i--)
            {
                if (isCanInteract(i))
                {
                    // Only refuge points with an active BossManager do this. The boss is hidden,
                    // the player is marked as inside the refuge at this point's x, the entry kill
                    // check runs and camera effects are cleared, all before the stage starts.
                    if (type == interactivePointType.refuge && BossManager.instance() != null && BossManager.instance().gameObject.activeInHierarchy)
                    { //如果是避难也给层边界一个退出通知
                        BossManager.instance().setBossShowUpState(false);
                        BossManager.instance().setPlayerInOutRefuge(true, this.transform.position.x);
                        BossManager.instance().cheackEntryReugeKill();
                        CameraEffectsManager.instance().changeEffect(ConstPara.cameraEffects.none);
                    }
                    StageManager.instance().startStagePlay(this, modle, i);
                    break;
                }
            }
        }
        else
        {
            Debug.Log("交互点未赋值");
        }

        //老太太新手教程第一步
        if (TutorialsManager.instance().isTutorials && TutorialsManager.instance().TeachContent == ConstPara.teachContent.firstPersonInterract && MainManager.instance().interactPoints.ContainsKey("5"))
        {
            // This tutorial step fires whether or not a command matched, as long as the tutorial
            // is on its first-person step and point "5" is registered.
            TutorialsManager.instance().isfirst = true;
            TutorialsManager.instance().TutorialsStart(ConstPara.teachContent.firstPersonInterract);
        }
    }

    /// <summary>
    /// 判断是否能交互
    /// </summary>
    public bool isCanInteract(int index)
    {
        // Every term must pass for the command to be usable; unknown keywords and an empty term
        // fall to default and are ignored. For example, "times*1%gaintool*12" is two terms, so
        // both the once-only check and the gained-tool check must hold. A term missing its
        // arguments makes termList[1] or termList[2] throw, and int.Parse or float.Parse throw
        // FormatException on non-numeric text.
        string[] termsList = modle.terms[index].Split('%');
        foreach (string term in termsList)
        {
            string[] termList = term.Split('*');
            switch (termList[0])
            {
                // Only a count of 1 is enforced: the command fails once its own index is recorded
                // under this point in finishedInteractPoint. Any other count passes.
                case "times":
                    {
                        int times = int.Parse(termList[1]);
                        if (times == 1)  //1表示只能互动一次
                        {
                            if (DataManager.Instance.player.finishedInteractPoint.ContainsKey(modle.id) && DataManager.Instance.player.finishedInteractPoint[modle.id].Contains(index.ToString()))
                            {
                                Debug.Log("已交互过该点");
                                return false;
                            }
                        }
                    }
                    break;
                // The format is iid*point*indices, with indices joined by '#'. The term passes
                // only if that point has recorded every listed index: "iid*27*0#1" needs both "0"
                // and "1" under "27". A point with no record at all fails.
                case "iid":
                    {
                        //完成另外的交互点
                        string[] IIDList = termList[2].Split('#');
                        if (DataManager.Instance.player.finishedInteractPoint.ContainsKey(termList[1]))
                        {
                            for (int c = 0; c < IIDList.Length; c++)
                            {
                                string option = IIDList[c];
                                if (DataManager.Instance.player.finishedInteractPoint[termList[1]].Contains(option))
                                {
                                    continue;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    break;
                // This is the reverse of iid: it fails if any listed index is recorded, and passes
                // when the point has no record at all.
                case "opiid":
                    {
                        //没有完成另外的交互点
                        string[] IIDList = termList[2].Split('#');
                        if (DataManager.Instance.player.finishedInteractPoint.ContainsKey(termList[1]))
                        {
                            for (int c = 0; c < IIDList.Length; c++)
                            {
                                string option = IIDList[c];
                                if (DataManager.Instance.player.finishedInteractPoint[termList[1]].Contains(option))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    break;
                // gaintool looks in gainedTools, whereas hastool looks in hasTools, the list
                // GameManager removes spent tools from. The two checks can therefore give
                // different answers for the same tool id.
                case "gaintool":
                    {
                        if (DataManager.Instance.player.gainedTools.Contains(termList[1]))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }
                            
                    }
                case "usedTools":
                    {
                        if (DataManager.Instance.player.usedTools.Contains(termList[1]))
                        {
                            continue;
                        }
                        else
                        {
                            return false;
                        }

                    }
                case "finishedGame":
                    {
                        if (DataManager.Instance.player.finishedSmallGame.Contains(termList[1]))
                            continue;
                        else
                            return false;
                    }
                case "hastool":
                    {
                        if (DataManager.Instance.player.hasTools.Contains(termList[1]))
                            continue;
                        else
                            return false;
                    }
                // The format is utfs*point*tool. The term passes only if usedToolFromIID has an
                // entry for that point that contains the tool id.
                case "utfs":
                    {
                        if (DataManager.Instance.player.usedToolFromIID.ContainsKey(termList[1]))
                        {
                            if (DataManager.Instance.player.usedToolFromIID[termList[1]].Contains(termList[2]))
                                continue;
                            else
                                return false;
                        }
                        else
                            return false;
                    }
                // The term passes once the stored light power has reached or passed ConstPara's
                // sheHunLightMaxTime.
                case "shLightPowerMax":
                    {
                       
                                if (DataManager.Instance.save.shehunLightCurentPower>= ConstPara.instance().sheHunLightMaxTime)
                                    continue;
                                else
                                    return false;
                           
                    }
                // termList[1] is a currencyType as an integer and termList[2] is the required
                // amount. The term fails when the balance is below that amount, so a need of 50
                // fails with 49.5 and passes with 50. An integer matching no currency case drops
                // to the break, and the term passes.
                case "currecyEnough":
                    {
                            switch (int.Parse(termList[1]))
                            {
                                case (int)ConstPara.currencyType.dao:
                                    if (DataManager.Instance.save.daoCurrency.getValue() < float.Parse(termList[2]))
                                        return false;
                                    else
                                        continue;
                                case (int)ConstPara.currencyType.tong:
                                    if (DataManager.Instance.save.tongCurrency.getValue() < float.Parse(termList[2]))
                                        return false;
                                    else
                                        continue;
                                case (int)ConstPara.currencyType.oldDian:
                                    if (DataManager.Instance.save.oldDianCurrency.getValue() < float.Parse(termList[2]))
                                        return false;
                                    else
                                        continue;
                                case (int)ConstPara.currencyType.newDian:
                                    if (DataManager.Instance.save.newDianCurrency.getValue() < float.Parse(termList[2]))
                                        return false;
                                    else
                                        continue;
                            }

                    }
                    break;
                      
                default:
                    {
                        continue;
                    }
            }
        }


        // This is reached only when no term failed, including a command whose terms are all
        // unrecognised keywords.
        return true;
    }


    /// <summary>
    /// 判断交互点结束后是否消失
    /// </summary>
    public bool isDesPoint()
    {
        // Removal terms use the same '%' and '*' format, and all terms are required. A null modle
        // skips every check and reaches the final return true.
        if (modle != null)
        {
            // An empty desTerms differs from null: it splits into one empty term, which is
            // skipped, so the point counts as removable.
            if (modle.desTerms == null)  //结束后依然存在
            {
                return false;
            }
            else
            {
                string[] DesTermsList = modle.desTerms.Split('%');
                if (DesTermsList != null)
                {
                    foreach (var des in DesTermsList)
                    {
                        if (des == "")
                            continue;

                        string[] desList = des.Split('*');

                        // Only hasTool, usedTools and iid are recognised here; any other keyword
                        // is ignored and counts as met.
                        switch (desList[0])
                        {
                            // hasTool here reads gainedTools, which matches isCanInteract's
                            // gaintool rather than hastool.
                            case "hasTool":          //获得某工具
                                {
                                    if (DataManager.Instance.player.gainedTools.Contains(desList[1]))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            case "usedTools":        //使用过工具
                                {
                                    if (DataManager.Instance.player.usedTools.Contains(desList[1]))
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            // This follows the same rule as the iid condition: every listed index
                            // must be recorded under the named point.
                            case "iid":              //完成某交互点
                                {
                                    string[] IIDList = desList[2].Split('#');

                                    if (DataManager.Instance.player.finishedInteractPoint.ContainsKey(desList[1]))
                                    {
                                        for (int c = 0; c < IIDList.Length; c++)
                                        {
                                            string option = IIDList[c];
                                            if (DataManager.Instance.player.finishedInteractPoint[desList[1]].Contains(option))
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    break;

                                }

                        }
                    }
                }
            }
        }

        return true;
    }


    //设置封印
    public void sealPoint(bool isSeal)
    {
        // Points that are not roads ignore sealing. Sealing disables the trigger collider and
        // shows the child, and unsealing does the reverse.
        if (type == interactivePointType.road)
        {
            if (EventAear != null)
            {
                EventAear.enabled = !isSeal;
                // The child named sealEffect carries its own InteractPoint. It is initialized the
                // first time this runs, so it can register and read its record.
                Transform SealEffect = transform.Find("sealEffect");
                if (SealEffect != null)
                {
                    SealEffect.gameObject.SetActive(isSeal);
                    if (!SealEffect.GetComponent<InteractPoint>().isInited)
                    {
                        SealEffect.GetComponent<InteractPoint>().Init();
                    }
                }
                else
                {
                    Debug.Log("没有找到封印特效");
                }
            }
            else
            {
                Debug.Log("碰撞体没有赋值");
            }
        }
    }

    /// <summary>
    /// Removes the entry under this iid so that MainManager does not keep a destroyed point.
    /// </summary>
    void OnDestroy()
    {
        if (MainManager.instance().interactPoints.ContainsKey(this.iid))
        {
            MainManager.instance().interactPoints.Remove(this.iid);
        }
    }
}
