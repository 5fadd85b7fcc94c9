/*
 * Flips a card in a matching game: a click turns it face up if fewer than two cards are face up,
 * and after the manager's RotTime it turns back. LinkGameManager holds the shared face-up count
 * RotIndex and runs the tile flip coroutines, addressed by this card's sibling index.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片
/// </summary>
public class Picture : MonoBehaviour
{
    /// <summary>
    /// Seconds this card has been face up; reset to 0 when it flips back.
    /// </summary>
    public float time = 0;
    //反面是否旋转
    public bool isBack = true;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(PictureRot);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isBack)
        {
            time += Time.deltaTime;
            if (time >= LinkGameManager.instance().RotTime)
            {
                StartCoroutine(PictureBackRot());
                time = 0;
            }
        }
    }
    public void PictureRot()
    {
        // RotIndex caps face-up cards at two across all cards, and isBack stops one card counting
        // twice.
        if (LinkGameManager.instance().RotIndex < 2 && isBack)
        {

            LinkGameManager.instance().RotIndex++;
            GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.3f).SetLoops(2, LoopType.Yoyo);
            transform.DOScale(new Vector3(0.95f, 0.95f, 1), 0.3f).SetLoops(2, LoopType.Yoyo);
            StartCoroutine(LinkGameManager.instance().FloorTileRot(transform.GetSiblingIndex()));
            isBack = false;
        }
    }
    public IEnumerator PictureBackRot()
    {
        yield return new WaitForSeconds(0);
        LinkGameManager.instance().RotIndex--;
        StartCoroutine(LinkGameManager.instance().FloorTileBackRot(transform.GetSiblingIndex()));
        isBack = true;
    }
}
