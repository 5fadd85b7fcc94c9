/*
 * Runs a circuit puzzle in which clicked or tapped pieces rotate. The red, yellow and blue
 * circuits light when PieceValue holds all of each circuit's values. Update raycasts each press
 * into 2D colliders and passes pieces tagged Piece to their own PieceRotate. CircuitChange
 * compares PieceValue with the three circuit lists and toggles paired Circuits entries; once all
 * three are lit, it reports the game finished and locks every piece. A skip, direct on Windows or
 * through a rewarded ad on mobile, lights everything and finishes the game as skipped.
 */
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using Game.Util;

public class ElectricityBoxManager : MonoBehaviour {
    public FirstPersonScene firstPersonScene;
    /// <summary>
    /// This is set in Awake, so instance() returns null before this object wakes and returns the
    /// latest one if several exist.
    /// </summary>
    private static ElectricityBoxManager _instance;
    public List<int> RedCircuitValue;
    public List<int> YellowCircuitValue;
    public List<int> BlueCircuitValue;
    public List<int> PieceValue;
    /// <summary>
    /// Indices 0 to 7 are used: 0-2 and 3-5 are the red, yellow and blue pairs, 6 shows while
    /// unsolved, and 7 shows once solved.
    /// </summary>
    public GameObject [] Circuits;
    GameObject PieceObj;
    public Button SkipBut;
    /// <summary>
    /// These flags record whether each circuit was already lit, so the lightUp sound plays only on
    /// the change from unlit to lit and can play again after a break.
    /// </summary>
    bool isred;
    bool isyellow;
    bool isblue;

    public static ElectricityBoxManager instance () {
        return _instance;
    }

    void Awake () {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start () {
        // An already finished game hides the skip button and returns early, so SkipDown is never
        // attached.
        if(Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)firstPersonScene.sgid).ToString())){
            SkipBut.gameObject.SetActive(false);
            return;
        }
        SkipBut.onClick.AddListener(SkipDown);
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if(Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.simple)
            {
                SkipBut.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update () {
        PieceRotate ();
    }

    public void PieceRotate () {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
            if (Input.touchCount == 1 && Input.touches[0].phase == TouchPhase.Began) {
                Vector3 worldMousePosition = Input.mousePosition;
                // The z value is set to the camera's distance along z so ScreenToWorldPoint
                // converts at that depth; the zero-direction ray then tests which collider lies
                // under that point.
                worldMousePosition.z = Mathf.Abs (Camera.main.transform.position.z);
                RaycastHit2D result = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (worldMousePosition), Vector2.zero, 1000f);
                if (result.collider != null && result.collider.tag == "Piece") {
                    PieceObj = result.collider.gameObject;
                    PieceObj.GetComponent<Piece> ().PieceRotate ();
                }
            }
        } else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
            if (Input.GetMouseButtonDown (0)) {
                Vector3 worldMousePosition = Input.mousePosition;
                worldMousePosition.z = Mathf.Abs (Camera.main.transform.position.z);
                RaycastHit2D result = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (worldMousePosition), Vector2.zero, 1000f);
                if (result.collider != null && result.collider.tag == "Piece") {
                    PieceObj = result.collider.gameObject;
                    PieceObj.GetComponent<Piece> ().PieceRotate ();
                }
            }
        }
    }

    /// <summary>
    /// Returns true when every value in CircuitValue appears somewhere in PieceValue, so order and
    /// duplicates do not matter and an empty list counts as satisfied. Example: with PieceValue {1,
    /// 4, 7}, the list {1, 4} gives true and {1, 5} gives false.
    /// </summary>
    public bool ContainsAll (List<int> CircuitValue) {
        for (int i = 0; i < CircuitValue.Count; i++) {
            if (!PieceValue.Contains (CircuitValue[i])) {
                return false;
            }
        }
        return true;
    }

    public void CircuitChange () {
        if (ContainsAll (RedCircuitValue)) {
            Circuits[0].SetActive (true);
            Circuits[3].SetActive (true);
            if (!isred) {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "lightUp", false);
                isred = true;
            }
        } else {
            Circuits[0].SetActive (false);
            Circuits[3].SetActive (false);
            isred = false;
        }
        if (ContainsAll (YellowCircuitValue)) {
            Circuits[1].SetActive (true);
            Circuits[4].SetActive (true);
            if (!isyellow) {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "lightUp", false);
                isyellow = true;
            }
        } else {
            Circuits[1].SetActive (false);
            Circuits[4].SetActive (false);
            isyellow = false;
        }
        if (ContainsAll (BlueCircuitValue)) {
            Circuits[2].SetActive (true);
            Circuits[5].SetActive (true);
            if (!isblue) {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "lightUp", false);
                isblue = true;
            }
        } else {
            Circuits[2].SetActive (false);
            Circuits[5].SetActive (false);
            isblue = false;
        }
        // The solved state is read from the second entry of each pair, which the three checks
        // above have just set.
        if (Circuits[3].activeSelf && Circuits[4].activeSelf && Circuits[5].activeSelf) {
            SkipBut.gameObject.SetActive(false);
            Circuits[6].SetActive (false);
            Circuits[7].SetActive (true);
            GameManager.instance().FinishGame(firstPersonScene.sgid, true);
            Piece[] pies = transform.GetComponentsInChildren<Piece>();
            for (int i = 0; i < pies.Length; i++)
            {
                // Disabling the colliders stops the raycast from hitting pieces, so the solved
                // layout can no longer change.
                pies[i].transform.GetComponent<BoxCollider2D>().enabled = false;
            }
        } else {
            Circuits[6].SetActive (true);
            Circuits[7].SetActive (false);
        }
    }
    
    public void SkipDown()
    {
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor){
            // On desktop the skip only acts in juqing difficulty; in any other difficulty the
            // click does nothing.
            if(Singleton<DataManager>.Instance.save.difficulty == ConstPara.difficultyMode.juqing){
                GameSkip();
            }
        }
        else if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Mobile skips go through the rewarded video, with the award type and this game's sgid
            // as parameters.
            List<object> paras = new List<object>();
            paras.Add(ConstPara.adAwardType.gameSkip);
            paras.Add(firstPersonScene.sgid);
            AdvertisingManager.instance().OnClickRewardVideoAD(paras);
        }
    }
    public void GameSkip() {
        SkipBut.gameObject.SetActive(false);
        Piece[] pies = transform.GetComponentsInChildren<Piece>();
        for (int i = 0; i < pies.Length; i++)
        {
            Piece pie = pies[i];
            pie.transform.GetComponent<BoxCollider2D>().enabled = false;
            // Pieces are reset to zero rotation and locked, every circuit except entry 6 is shown,
            // and the game is reported with false rather than the true used for a solved finish.
            pie.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0f));
        }
        for(int i = 0; i < Circuits.Length; i++){
            if(i != 6){
                Circuits[i].SetActive(true);
            }
            else{
                Circuits[i].SetActive(false);
            }
        }
        GameManager.instance().FinishGame(firstPersonScene.sgid, false);
    }
}
