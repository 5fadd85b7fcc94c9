/*
 * Pulses the first child's SpriteRenderer toward opaque white in an endless yoyo tween, and ends
 * the pulse by fading it to transparent.
 */
using UnityEngine;
using DG.Tweening;

public class FlashRune : MonoBehaviour {

    private Tween tweener = null;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Flash(float speed)
    {
        tweener = this.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f,1f,1f,1f), speed).SetLoops(-1, LoopType.Yoyo);
    }

    public void FlashEnd()
    {
        // FlashEnd relies on Flash having run first, since only Flash sets tweener.
        tweener.Kill();
        tweener = null;
        this.transform.GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1f, 1f, 1f, 0f), 1f);
    }
}
