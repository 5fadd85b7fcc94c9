/*
 * Keeps one circuit tile's quarter-turn rotation in step with ElectricityBoxManager's PieceValue
 * collection. Start gives an unfinished puzzle's tile a random angle, or disables the collider of
 * a finished one, and then reports the tile. PieceRotate turns the tile by 90 degrees over one
 * second and reports it again when the tween ends.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Util;
using DG.Tweening;

public class Piece : MonoBehaviour
{
    /// <summary>
    /// False while a turn tween runs, so clicks during the turn are ignored.
    /// </summary>
    bool isplay = true;
    int[] rotationZ = new int[] { 0, 90, 180, 270 };
    // Start is called before the first frame update
    void Start()
    {
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)ElectricityBoxManager.instance().firstPersonScene.sgid).ToString()))
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            int ws = rotationZ[Random.Range(0, 4)];
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, ws));
            GetComponent<BoxCollider2D>().enabled = true;
        }
        AddPieceList();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void PieceRotate()
    {
        if (isplay)
        {
            // Subtracting 90 turns a quarter in the negative direction; from 0 the target is -90,
            // which is the same pose as 270.
            float angle = this.transform.localRotation.eulerAngles.z - 90;
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform ,"turnAroundLine",false,1);
            isplay = false;
            DOTween.To(() => this.transform.localRotation, r => this.transform.localRotation = r, new Vector3(0, 0, angle), 1f).OnComplete(() =>
            {
                AddPieceList();
                isplay = true;
            });
        }
    }

    void AddPieceList()
    {
        // Anything within 45 degrees of zero counts as upright, which absorbs float drift from the
        // tween. The sibling index identifies the tile to the manager.
        if (Mathf.Abs(Mathf.DeltaAngle(transform.localRotation.eulerAngles.z, 0f)) < 45f)
        {
            ElectricityBoxManager.instance().PieceValue.Add(this.transform.GetSiblingIndex());
        }
        else
        {
            ElectricityBoxManager.instance().PieceValue.Remove(this.transform.GetSiblingIndex());
        }
        ElectricityBoxManager.instance().CircuitChange();
    }
}
