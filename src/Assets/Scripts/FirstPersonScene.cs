/*
 * Drives a first-person or mini-game scene: Start sets the mode and collects the scene's interact
 * points and scene items. In a shehundeng scene in chapter "2", it also plays a random room sound
 * every three minutes. OnEnable, OnDisable and OnDestroy hide and restore parts of Canvas_Main's
 * UI and those sounds. Its public methods are called by mini-games to trigger points, load another
 * scene behind a fade, play sounds or close the scene. Closing an extended scene unregisters its
 * contents from MainManager and reactivates the previous extended scene or the main scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FirstPersonScene : SceneObj
{
    /// <summary>
    /// Its worldCamera is bound to the main camera in Start.
    /// </summary>
    public Canvas hud;

    public enum fpSceneSpecialPower {
        none,
        shehundeng
    }

    public bool isShowBackpack = true;
    public bool isExtend;
    /// <summary>
    /// Entry removed from the save's extendSceneIDs when an extended scene closes.
    /// </summary>
    public string eid;
    public ConstPara.smallGame sgid;
    public bool isInHorScene;
    /// <summary>
    /// Name of the GameObject the player is moved to after a horizontal scene loads; an empty
    /// string means no move. SetPlayerPos sets it and waitSet clears it.
    /// </summary>
    private string targetPlayerPosTrans = "";
    /// <summary>
    /// Collected in Start with inactive children included; waitDes uses them to unregister an
    /// extended scene's contents from MainManager.
    /// </summary>
    private InteractPoint[] igs;
    private SceneItem[] si;
    public FirstPersonScene.fpSceneSpecialPower specialPower;
    private SheHunLight hunLight;
    // Start is called before the first frame update
    void Start()
    {
        mode = ConstPara.GameMode.firstPerson;
        if (hud != null) {
            hud.worldCamera = Camera.main;
        }
        igs=transform.GetComponentsInChildren<InteractPoint>(true);
        si = transform.GetComponentsInChildren<SceneItem>(true);
        // In a shehundeng scene every interact point is tagged InpCanNotUse and handed to
        // SheHunLight; this path needs a SheHunLight child, or hunLight.igs throws.
        if (specialPower == FirstPersonScene.fpSceneSpecialPower.shehundeng) {
            foreach (InteractPoint item in igs) {
                item.gameObject.tag = "InpCanNotUse";
            }
            hunLight = transform.GetComponentInChildren<SheHunLight>(true);
            hunLight.igs = igs;
            if (Game.Util.Singleton<DataManager>.Instance.save != null) {
                if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "2") {
                    //播放摇晃声
                    AudioManager.instance().PauseBGM(false);
                    randomSpownAudio();
                    // The first sound plays now and the coroutine plays one every 180 seconds
                    // after that.
                    StartCoroutine(waitChangeAudioClip());
                }
            }
        }
        else {
            // Any scene without the shehundeng power turns the manager's sheHunLightIsOn flag off.
            MainManager.instance().sheHunLightIsOn = false;
        }

        // Runs the base set-up after this class's own.
        base.Start();
    }

    /// <summary>
    /// Restarts itself after each wait; Unity stops it when this object is disabled or destroyed.
    /// </summary>
    private IEnumerator waitChangeAudioClip() {
        yield return new WaitForSeconds(60*3);
        randomSpownAudio();
        StartCoroutine(waitChangeAudioClip());
    }
    
    private void randomSpownAudio() {
        //Random.Range默认返回左闭右开
        bool isAudioReady = true;
        int num = 0;
        string audioName = "";
        // The name is drawn again when a camera child with that name sits before the last child. A
        // sound plays only when the scan reaches the last child with no earlier match and that
        // child's name differs. With no camera children, nothing plays and the loop ends.
        while (isAudioReady) {
            bool isRepeat = false;
            num = UnityEngine.Random.Range(1,4);
            audioName = "chacpter3_Room" + num;
            for (int i=0;i<Camera.main.transform.childCount;i++) {
                if (Camera.main.transform.GetChild(i).name == audioName && i!=Camera.main.transform.childCount-1) {
                    isRepeat = true;
                    break;
                }
                else if (Camera.main.transform.GetChild(i).name != audioName && i == Camera.main.transform.childCount - 1) {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, audioName, false, 1f);
                }
            }
            if (!isRepeat) {
                //播放的声音，需要和过去播放过的声音不同
                isAudioReady = false;
            }
        }


        

    }

    private void OnEnable() {
        // The icon bar follows isShowBackpack; any mini-game scene also hides the play panel's Bk
        // child and the MuYu button.
        if (isShowBackpack && Canvas_Main.instance()!=null) {
            Canvas_Main.instance().IconBar.SetActive(true);
        }
        else if (Canvas_Main.instance() != null) {
            Canvas_Main.instance().IconBar.SetActive(false);
        }
        if (sgid != ConstPara.smallGame.none&& Canvas_Main.instance() != null) {
            Transform bk = Canvas_Main.instance().playPanle.Find("Bk");
            if (bk != null) {
                bk.gameObject.SetActive(false);
            }
            Canvas_Main.instance().MuYuBtn.gameObject.SetActive(false);
        }

        base.OnEnable();
    }

    /// <summary>
    /// Shows the icon bar whatever isShowBackpack is, and gives back what OnEnable hid for
    /// mini-games.
    /// </summary>
    private void OnDisable() {
        if (Canvas_Main.instance() != null) {
            Canvas_Main.instance().IconBar.SetActive(true);
        }
        if (sgid != ConstPara.smallGame.none && Canvas_Main.instance() != null) {
            Transform bk = Canvas_Main.instance().playPanle.Find("Bk");
            if (bk != null) {
                bk.gameObject.SetActive(true);
            }
            Canvas_Main.instance().MuYuBtn.gameObject.SetActive(true);
        }
    }

    private void OnDestroy() {
        if (specialPower == FirstPersonScene.fpSceneSpecialPower.shehundeng&&Game.Util.Singleton<DataManager>.Instance.save!=null) {
            // Extended scenes skip this, so closing one keeps the room sounds; otherwise the sound
            // objects parented to the camera are removed.
            if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "2" && !isExtend) {
                AudioManager.instance().PauseBGM(true);
                //重置舍魂灯声音
                if (Camera.main != null) {
                    for (int i = 0;i < Camera.main.transform.childCount;i++) {
                        if (Camera.main.transform.GetChild(i).name.Contains("chacpter3_Room")) {
                            Destroy(Camera.main.transform.GetChild(i).gameObject);
                        }
                    }
                }

            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    //特殊互动场景专用

    #region  每个小游戏开放的一些方法
    public void triggerInteractPoint(string iid) {
        MainManager.instance().additiveTriggerInteractivePoint(iid);
    }

    /// <summary>
    /// Fades in, then waitFadeIn swaps the scene after ConstPara's FadeTime.
    /// </summary>
    public void LoadScene(string sid) {
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("In");
        StartCoroutine(waitFadeIn(sid));
    }

    /// <summary>
    /// Must be called before LoadScene's fade wait ends, and only applies when the target is a
    /// horizontal scene.
    /// </summary>
    public void SetPlayerPos(string tname) {
        targetPlayerPosTrans=tname;
    }

    private void waitSet() {
        // GameObject.Find only returns active objects.
        GameObject setObj = GameObject.Find(targetPlayerPosTrans);
        if (setObj!=null) {
            PlayerManager.Instance.transform.position = setObj.transform.position;
        }
        else {
            Debug.Log("查无目标点");
        }
        targetPlayerPosTrans = "";
    }

    private IEnumerator waitFadeIn(string sid) {
        yield return new WaitForSeconds(ConstPara.instance().FadeTime);
        string name = "Scene_" + sid;
        // This local shadows the component's gameObject property.
        GameObject gameObject = MainManager.instance().getSceneByName(name);
        if (gameObject == null) {
            Debug.Log("查无此场景");
            Canvas_Main.instance().fadeCanvasAtr.SetTrigger("Out");
            yield break;
        }
        // A target with FirstPersonScene loads in first-person mode with its own isExtend flag;
        // any other target loads in horizontal mode.
        FirstPersonScene fp = gameObject.GetComponent<FirstPersonScene>();
        if (fp != null) {
            MainManager.instance().LoadScene(sid, ConstPara.GameMode.firstPerson, fp.isExtend);
        }
        else {
            MainManager.instance().LoadScene(sid, ConstPara.GameMode.hor,false);
            Canvas_Main.instance().UpdateGameUI_Moblie(true);
            if (targetPlayerPosTrans != "") {
                waitSet();
            }
        }


        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("Out");
    }

    public void PlayAudio(string audioName) {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, Camera.main.transform, audioName, false, 1);
    }
    /// <summary>
    /// Line-connecting scenes first remove every active LineRenderer, and all ItemIns objects are
    /// destroyed before the fade.
    /// </summary>
    public void desSelf() {
        if(sgid==ConstPara.smallGame.lianXian) {
            LineRenderer[] ls = FindObjectsOfType<LineRenderer>();
            foreach (var item in ls) {
                Destroy(item.gameObject);
            }
        }
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("ItemIns");
        foreach(GameObject go in gameObjects) {
            Destroy(go.gameObject);
        }
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("In");
        StartCoroutine(waitDes(ConstPara.instance().FadeTime));
    }

    private IEnumerator waitDes(float waitTime) {
        yield return new WaitForSeconds(waitTime);
        //开启NPC对话的对话框
        if (sgid == ConstPara.smallGame.daBa || sgid == ConstPara.smallGame.taoQuan || sgid==ConstPara.smallGame.tanQiu 
            || sgid==ConstPara.smallGame.storyWrite || sgid==ConstPara.smallGame.gunTongMaze ||sgid==ConstPara.smallGame.huoChaiGame) {
            DialogueManager.instance().DialoguePanel.gameObject.SetActive(true);
            DialogueManager.instance().NPCbk.SetActive(true);
            DialogueManager.instance().Hint.SetActive(DialogueManager.instance().TalkedChange());
        }

        // Unregisters this extended scene from the save and MainManager, including every interact
        // point and scene item collected in Start.
        if (isExtend) {
            Game.Util.Singleton<DataManager>.Instance.save.extendSceneIDs.Remove(this.eid);
            MainManager.instance().extendScenes.Remove(gameObject);
            foreach(var item in igs) {
                if (MainManager.instance().interactPoints.ContainsKey(item.iid)) {
                    MainManager.instance().interactPoints.Remove(item.iid);
                }
            }
            foreach (var item in si) {
                if (MainManager.instance().sceneItems.ContainsKey(item.siid)) {
                    MainManager.instance().sceneItems.Remove(item.siid);
                }
            }
            // extendScenes works as a stack, so closing one shows the last remaining extended
            // scene before the main scene.
            if (MainManager.instance().extendScenes.Count > 0) {
                MainManager.instance().extendScenes.Last().SetActive(true);
            }
            else {
                MainManager.instance().Scene.SetActive(true);
                if (isInHorScene) {
                    MainManager.instance().Player.SetActive(true);
                    Game.Util.Singleton<DataManager>.Instance.save.sceneType = ConstPara.GameMode.hor;
                    // Returns the player to horizontal mode and sets the boss's show-up state when
                    // BossManager is active, or otherwise calls UpdateBoss.
                    PlayerManager.Instance.playerStopCtl(true);
                    if (BossManager.instance() != null) {
                        if (BossManager.instance().gameObject.activeInHierarchy) {
                            BossManager.instance().setBossShowUpState(true);
                            BossManager.instance().setPlayerInOutRefuge(false);
                        }
                        else {
                            MainManager.instance().UpdateBoss(Vector3.zero, false, false);
                        }
                        
                    }
                   
                    // The AudioListener moves from the camera to the player, so one listener stays
                    // enabled.
                    MainManager.instance().Player.GetComponent<AudioListener>().enabled = true;
                    Camera.main.GetComponent<AudioListener>().enabled = false;

                    WeatherManager.instance().changeShowWhenChangeScene(MainManager.instance().Scene.GetComponent<SceneObj>());
                    MainManager.instance().cheacksSpawnBoss_SpMap();
                    MainManager.instance().cheackSpawnTrap_SpMap();
                    // NPC spawning is checked only in chapters "3" and "4".
                    if (Game.Util.Singleton<DataManager>.Instance.save.chacpter == "3"|| Game.Util.Singleton<DataManager>.Instance.save.chacpter == "4") {
                        MainManager.instance().checkSpawnNpc();
                    }
                    Canvas_Main.instance().UpdateGameUI_Moblie(true);
                }
            }
        }
        Canvas_Main.instance().fadeCanvasAtr.SetTrigger("Out");
        // Destroyed after the fade-out trigger so the scene stays behind the fade until then.
        Destroy(this.gameObject);
    }

    public void quickFinishGame(int gid) {
        // The int is cast straight to smallGame, so callers pass the enum's underlying number.
        GameManager.instance().FinishGame((ConstPara.smallGame)gid,false);
    }
    #endregion
}
