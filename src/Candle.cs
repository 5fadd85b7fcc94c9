/*
 * Lights each candle at most once, using its sibling position as its key in LightCandleManager's
 * shared LightPlayer list.
 */
using UnityEngine;
using Game.Util;

public class Candle : MonoBehaviour {
    // Start is called before the first frame update
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    public void Light () {
        // A candle already in the list only shows a localized hint; otherwise its flame child is
        // shown, its index is recorded and LightEnd is called.
        if (!LightCandleManager.instance ().LightPlayer.Contains (transform.GetSiblingIndex ())) {
            transform.Find ("CandlePower").gameObject.SetActive (true);
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "FireUp", false);
            LightCandleManager.instance ().LightPlayer.Add (transform.GetSiblingIndex ());
            LightCandleManager.instance ().LightEnd ();
        } else {
            Canvas_Main.instance ().OpenHintLine (Singleton<DataManager>.Instance.languageModles["96"].getContent(Singleton<DataManager>.Instance.language), "");
        }
    }
}
