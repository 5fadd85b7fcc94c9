/*
 * Runs a gem holder that charges a gem. FilledGem is reached from the item-use delegate or from a
 * saved gem at Start. It picks the gem's index in GemID, colours the Gem and ChargeGem sprites
 * from GemColors, tags InteractPoint "gem", and fades Gem's alpha to zero over ChargeTime; when
 * the fade finishes ChargeEnd is set. A click or tap on a "gem" collider while filled calls
 * TakeDownGem. That returns the ShineGemID at the same index if charging ended, or the original
 * gem if not, clears the saved gem and autosaves. The static instance is whichever object ran
 * Awake last.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GemChargeManager: MonoBehaviour {

    public FirstPersonScene firstPersonScene;

    public string MagnifyingID = "55";

    /// <summary>
    /// Seconds for the alpha fade that counts as a full charge.
    /// </summary>
    public float ChargeTime = 3.0f;
    public GameObject Magnifying;
    public GameObject Spotlight;
    public GameObject Shadow;
    public GameObject Gem;
    public GameObject ChargeGem;
    public GameObject InteractPoint;
    /// <summary>
    /// GemColors, GemID and ShineGemID are read by the same index, so their entries must line up.
    /// </summary>
    public List<Color> GemColors;
    public List<string> GemID;
    public List<string> ShineGemID;

    /// <summary>
    /// isFilled is true while a gem sits in the holder. ChargeEnd is true once its fade has
    /// completed.
    /// </summary>
    private bool isFilled = false;
    private bool ChargeEnd = false;

    private Color GemColor;

    private Tween tweenColor=null;

    private int GemIndex;

    private static GemChargeManager _instance;

    public static GemChargeManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        _instance = this;
    }
    // Use this for initialization
    void Start () {
        // Both sprites start hidden. A gem saved in an earlier session is filled again, and its
        // charge restarts from full colour.
        Gem.GetComponent<SpriteRenderer>().enabled = false;
        ChargeGem.GetComponent<SpriteRenderer>().enabled = false;
        if (Game.Util.Singleton<DataManager>.Instance.save.curentChargeGem != "")
        {
            FilledGem(Game.Util.Singleton<DataManager>.Instance.save.curentChargeGem);
        }

        // Removed again in OnDestroy.
        MainManager.instance().useItemDelegate += this.UseToolEnd;
    }
	
	// Update is called once per frame
	void Update () {
        GameManager();
	}

    public void UseMagnifying()
    {
        Magnifying.GetComponent<SpriteRenderer>().enabled = true;
        Shadow.SetActive(true);
        Spotlight.SetActive(true);
        // Shadow fades in over 0.3 seconds and Spotlight over 3.
        Shadow.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 0.3f);
        Spotlight.GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 1f), 3f);
        // GemCharge kills the running fade and starts a new one from the current alpha, so the
        // remaining alpha fades over a full ChargeTime.
        if (isFilled)
        {
            GemCharge();
        }
    }
    public void TakeDownMagnifying()
    {
        Magnifying.GetComponent<SpriteRenderer>().enabled = false;
        Shadow.SetActive(false);
        Spotlight.SetActive(false);
        // Alpha is reset to zero so the next UseMagnifying fades in from transparent.
        Shadow.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
        Spotlight.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
    }

    private void UseToolEnd(List<object> p)
    {
        // A gem already in the holder is returned first. If the new id is not in GemID, FilledGem
        // does nothing and the holder stays empty.
        ToolModle tool = Game.Util.Singleton<DataManager>.Instance.tools[(string)p[0]];
        if (isFilled)
        {
            TakeDownGem();
            ChargeEnd = false;
        }
        FilledGem(tool.id);
    }

    public void FilledGem(string gemID)
    {

        if (GemID.Contains(gemID))
        {
            // The loop keeps going after a match, so if an id appears twice in GemID the last
            // entry wins.
            for (int i = 0; i < GemID.Count; i++)
            {
                if (GemID[i] == gemID)
                {
                    GemIndex = i;
                    GemColor = GemColors[i];
                    Gem.GetComponent<SpriteRenderer>().color = GemColors[i];
                    ChargeGem.GetComponent<SpriteRenderer>().color = GemColors[i];
                    Game.Util.Singleton<DataManager>.Instance.save.curentChargeGem = gemID;
                }
            }
            Gem.GetComponent<SpriteRenderer>().enabled = true;
            isFilled = true;
            InteractPoint.tag = "gem";
            GemCharge();
            // Sets isDown to false and calls BackPackDown(false) once a gem is placed.
            Canvas_Main.instance().isDown = false;
            Canvas_Main.instance().BackPackDown(false);
        }
    }

    public void GemCharge()
    {
        ChargeGem.GetComponent<SpriteRenderer>().enabled = true;
        if (transform.Find("gemCharge") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "gemCharge");
        }
        if (tweenColor != null) tweenColor.Kill();
        // OnComplete runs only if the tween is not killed first, so taking the gem down early
        // leaves ChargeEnd false.
        tweenColor = Gem.GetComponent<SpriteRenderer>().DOColor(new Color(GemColor.r,GemColor.g,GemColor.b,0f), ChargeTime).OnComplete(() =>
        {
            ChargeEnd = true;
            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["597"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
        });
    }
    public void TakeDownGem()
    {
        // Killing the tween here stops its OnComplete from marking a removed gem as charged.
        if (tweenColor != null)
        {
            tweenColor.Kill();
            tweenColor = null;
        }

        if (transform.Find("gemCharge") != null)
        {
            AudioManager.instance().RecycleObj(transform, "gemCharge");
        }
        Gem.GetComponent<SpriteRenderer>().enabled = false;
        ChargeGem.GetComponent<SpriteRenderer>().enabled = false;
        // Full alpha is restored so the next fill starts opaque.
        Gem.GetComponent<SpriteRenderer>().color = new Color(GemColor.r, GemColor.g, GemColor.b, 1f);
        isFilled = false;
        if (ChargeEnd)
        {
            MainManager.instance().GainTool(ShineGemID[GemIndex]);
            Canvas_Main.instance().OpenGainToolPanle(ShineGemID[GemIndex]);
        }        
        else
        {
            // The original gem id is removed from both player lists before GainTool is called with
            // it again.
            Game.Util.Singleton<DataManager>.Instance.player.gainedTools.Remove(GemID[GemIndex]);
            Game.Util.Singleton<DataManager>.Instance.player.hasTools.Remove(GemID[GemIndex]);
            MainManager.instance().GainTool(GemID[GemIndex]);
            Canvas_Main.instance().OpenGainToolPanle(GemID[GemIndex]);
        }
        // An empty value means Start restores nothing.
        Game.Util.Singleton<DataManager>.Instance.save.curentChargeGem = "";
        InteractPoint.tag = "InteractPoint";
        MainManager.instance().autoSaveData();
    }

    public void GameManager()
    {
        // Only Android, iPhone, Windows player and Windows editor are handled. The z is set to the
        // camera's distance before ScreenToWorldPoint, and a zero-direction raycast hits colliders
        // at that point.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began)
            {
                Vector3 t_MousePos = Input.mousePosition;
                t_MousePos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(t_MousePos), Vector2.zero, 1000);

                if (hit.collider != null)
                {
                    if (hit.collider.tag == "gem" && isFilled)
                    {
                        TakeDownGem();
                        // TakeDownGem has already read ChargeEnd, so it is cleared only
                        // afterwards. An uncharged gem shows hint "596".
                        if (ChargeEnd)
                        {
                            ChargeEnd = false;
                        }
                        else
                        {
                            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["596"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                        }
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 t_MousePos = Input.mousePosition;
                t_MousePos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(t_MousePos), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "gem" && isFilled)
                    {
                        TakeDownGem();
                        if (ChargeEnd)
                        {
                            ChargeEnd = false;
                        }
                        else
                        {
                            Canvas_Main.instance().OpenHintLine(Game.Util.Singleton<DataManager>.Instance.languageModles["596"].getContent(Game.Util.Singleton<DataManager>.Instance.language), "");
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unsubscribing keeps the MainManager delegate from calling into this destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        if (tweenColor != null)
        {
            tweenColor.Kill();
            tweenColor = null;
        }
        MainManager.instance().useItemDelegate -= this.UseToolEnd;
    }
}
