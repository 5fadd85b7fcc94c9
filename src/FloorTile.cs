/*
 * A tile that flips on demand. FloorTileRot turns it to 180° about y, adds it to
 * LinkGameManager.RotObject, and asks that manager to judge once the 1.5 s turn ends.
 * FloorTileBackRot removes the tile and turns it back without judging.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FloorTile : MonoBehaviour
{

    public SpriteRenderer Tile;

    public SpriteRenderer Back;

    public Transform floorTile;

    public int child;
    void Start()
    {
        // Scales the tile to the manager's FloorTileBack rect at one unit per 100 rect units; a
        // 200×150 rect gives 2×1.5.
        float xPos = LinkGameManager.instance().FloorTileBack.rect.width / 100;
        float yPos = LinkGameManager.instance().FloorTileBack.rect.height / 100;
        floorTile.localScale = new Vector3(xPos, yPos, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FloorTileRot()
    {
        if (transform.Find("OpenStoneBoard") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "OpenStoneBoard", false);
        }
            LinkGameManager.instance().RotObject.Add(gameObject);
        transform.DOLocalRotate(new Vector3(0, 180, 0), 1.5f).OnComplete(()=>
        {
            LinkGameManager.instance().GameJudge();
        });
    }

    public void FloorTileBackRot()
    {
        if (transform.Find("OpenStoneBoard") == null)
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "OpenStoneBoard", false);
        }
        LinkGameManager.instance().RotObject.Remove(gameObject);
        transform.DOLocalRotate(new Vector3(0, 0, 0), 1.5f);
    }
}
