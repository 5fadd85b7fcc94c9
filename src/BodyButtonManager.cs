/*
 * Rotates a puppet body part through a cycle of preset rotations when this object's button is
 * clicked, but only after a music box has been enlarged into view. The first click tweens MusicBox
 * to scale 50 and lowers it. Later clicks advance an index and tween Bodytransform to
 * MusicPuppet's rotation for that part and index. When the tween completes, the index is written
 * into the part's PlayerIndex slot and ContainsBodyIndex is called. A flag blocks new clicks while
 * a rotation tween runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BodyButtonManager : MonoBehaviour {
    public Transform MusicBox;
    public bodys body;
    public Transform Bodytransform;
    /// <summary>
    /// Current preset position; it starts at -1 so the first rotation uses entry 0, and it wraps
    /// after 5, so successive rotations use 0,1,2,3,4,5,0 and so on.
    /// </summary>
    int index = -1;
    /// <summary>
    /// False while a rotation tween is in flight; clicks are ignored until the completion callback
    /// sets it back.
    /// </summary>
    bool isplay = true;
    // Start is called before the first frame update
    void Start () {
        transform.GetComponent<Button> ().onClick.AddListener (BodyRotate);
    }

    // Update is called once per frame
    void Update () {

    }

    public void BodyRotate () {
        // The scale x is compared to exactly 50, so a click during the 0.5 second scale tween,
        // while x is still in between, starts the scale and move tweens again instead of rotating.
        if (MusicBox.localScale.x != 50) {
            MusicBox.DOScale (new Vector3 (50, 50f, 50f), 0.5f);
            MusicBox.DOLocalMoveY (-40f, 0.5f);
        } else {
            if (isplay) {
                index++;
                if (index > 5) {
                    index = 0;
                }
                switch (body) {
                    case bodys.head:
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "turnMuOu", false);
                        isplay = false;
                        // The callback reads the index field when the tween completes; isplay
                        // stays false until then, so no other click can change the index in
                        // between. Each part writes its own PlayerIndex slot, 0 for head through 4
                        // for right leg.
                        DOTween.To (() => Bodytransform.localRotation, r => Bodytransform.localRotation = r, MusicPuppet.instance ().head[index], 1).onComplete = () => {
                            MusicPuppet.instance ().PlayerIndex[0] = index;
                            MusicPuppet.instance ().ContainsBodyIndex ();
                            isplay = true;
                        };
                        break;
                    case bodys.left_hand_00:
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "turnMuOu", false);
                        isplay = false;
                        DOTween.To (() => Bodytransform.localRotation, r => Bodytransform.localRotation = r, MusicPuppet.instance ().left_hand_00[index], 1).onComplete = () => {
                            MusicPuppet.instance ().PlayerIndex[1] = index;
                            MusicPuppet.instance ().ContainsBodyIndex ();
                            isplay = true;
                        };
                        break;
                    case bodys.right_hand_00:
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "turnMuOu", false);
                        isplay = false;
                        DOTween.To (() => Bodytransform.localRotation, r => Bodytransform.localRotation = r, MusicPuppet.instance ().right_hand_00[index], 1).onComplete = () => {
                            MusicPuppet.instance ().PlayerIndex[2] = index;
                            MusicPuppet.instance ().ContainsBodyIndex ();
                            isplay = true;
                        };
                        break;
                    case bodys.left_leg_00:
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "turnMuOu", false);
                        isplay = false;
                        DOTween.To (() => Bodytransform.localRotation, r => Bodytransform.localRotation = r, MusicPuppet.instance ().left_leg_00[index], 1).onComplete = () => {
                            MusicPuppet.instance ().PlayerIndex[3] = index;
                            MusicPuppet.instance ().ContainsBodyIndex ();
                            isplay = true;
                        };
                        break;
                    case bodys.right_leg_00:
                        AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "turnMuOu", false);
                        isplay = false;
                        DOTween.To (() => Bodytransform.localRotation, r => Bodytransform.localRotation = r, MusicPuppet.instance ().right_leg_00[index], 1).onComplete = () => {
                            MusicPuppet.instance ().PlayerIndex[4] = index;
                            MusicPuppet.instance ().ContainsBodyIndex ();
                            isplay = true;
                        };
                        break;
                    default:
                        break;
                }
            }

        }
    }
}
