/*
 * Collects tiles dropped into a frame: each tile's Aid is added to Members, and its sprite fills
 * the first empty slot under AtlasSprites. When Members reaches MaxMember,
 * TaleRetoldManager.TaleDecide is called with Fid and Members. One second later the frame empties
 * its slots, reactivates the tiles in AtlasParent whose Aid is listed, and clears Members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using JetBrains.Annotations;

public class TaleFrame : MonoBehaviour
{
    // 框架ID
    public string Fid;
    // 孩子集合
    public List<int> Members = new List<int>();
    // 结合集
    public Transform AtlasSprites;
    // 成員上限
    public int MaxMember;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //开始组合
    public void CompositionAtlas(GameObject atlas)
    {
        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "DartThud");

        // TaleDecide receives this same list object, which ClearFrame empties one second later.
        Members.Add(atlas.GetComponent<TaleAtlas>().Aid);

        AtlasChange(atlas.GetComponent<TaleAtlas>().AtlasSprite);

        if (Members.Count >= MaxMember)
        {
            //匹配，显示故事
            TaleRetoldManager.instance().TaleDecide(Fid, Members);
            StartCoroutine(CombinedEnd());
        }
    }

    // 组合结束
    public IEnumerator CombinedEnd()
    {
        yield return new WaitForSeconds(1.0f);
        ClearFrame();
    }

    //调换图片
    public void AtlasChange(Sprite sprite)
    {
        foreach (Transform item in AtlasSprites)
        {
            // If every slot already holds a sprite, the new sprite is not shown.
            if (item.GetComponent<SpriteRenderer>().sprite == null)
            {
                item.GetComponent<SpriteRenderer>().sprite = sprite;
                return;
            }
        }
    }

    // 清除框架图片
    public void ClearFrame()
    {
        foreach (Transform item in AtlasSprites)
        {
            item.GetComponent<SpriteRenderer>().sprite = null;
        }

        foreach (Transform item in TaleRetoldManager.instance().AtlasParent)
        {
            if (Members.Contains(item.GetComponent<TaleAtlas>().Aid))
            {
                item.gameObject.SetActive(true);
            }
        }
        Members.Clear();

    }

}
