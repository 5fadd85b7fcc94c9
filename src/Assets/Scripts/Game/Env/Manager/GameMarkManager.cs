/*
 * Drives a rating prompt through a singleton that the marks read and write. GameMarkHint shows the
 * panel unless the "isHint" preference is 1. The marks set MarkIndex and reveal VerifyBut.
 * Confirming with the fifth mark grants three free ad uses, and confirming always stores 1 in
 * "isHint", so later hints are skipped.
 */
using Game.Base;
using Game.Env;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class GameMarkManager : MonoBehaviour
{
    public GameObject GameMarkBK;
    public Button LaterOnBut, VerifyBut;
    [HideInInspector] public int MarkIndex;
    public Transform MarkTransform;

    public Text haoPingText;

    public Sprite[] MarkSprites;
    private static GameMarkManager _instance;

    private int HintIndex;

    public static GameMarkManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        LaterOnBut.onClick.AddListener(LaterOn);
        VerifyBut.onClick.AddListener(SetGameMark);

        VerifyBut.gameObject.SetActive(false);
        // The number shown matches the three free ad uses added in SetGameMark.
        var num = 3;
        haoPingText.text = num.ToString();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void GameMarkHint(int index)
    {
        if (PlayerPrefs.GetInt("isHint") != 1)
        {
            GameMarkBK.SetActive(true);
        }

        HintIndex = index;
    }

    public void LaterOn()
    {
        // Stores the index from the last hint, so a later hint is suppressed only when that index
        // was 1.
        PlayerPrefs.SetInt("isHint", HintIndex);
        VerifyBut.gameObject.SetActive(false);
        GameMarkBK.SetActive(false);
    }

    public void SetGameMark()
    {
        // Only the fifth mark (sibling index 4) earns the reward.
        if (MarkIndex == 4)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                Debug.Log("评级");

            DataManager.Instance.save.freeAdTimes += 3;
            Canvas_Main.instance().HintIndexChange();
        }

        VerifyBut.gameObject.SetActive(false);
        GameMarkBK.SetActive(false);
        PlayerPrefs.SetInt("isHint", 1);
    }
}
