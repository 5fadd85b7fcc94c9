/*
 * Drives the SkeletonAnimation on the same GameObject, flipping the character horizontally or
 * starting a named animation on a track.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// 角色Spine动画控制：翻转朝向、播放动画(同物体上的 SkeletonAnimation)
/// </summary>
public class SpineAnimator : MonoBehaviour
{
    SkeletonAnimation skeletonAnimation;

    void Awake()
    {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
    }

    /// <summary>
    /// This looks the component up again if Awake has not run or found none, so calls made before
    /// Awake still reach the skeleton.
    /// </summary>
    SkeletonAnimation spine
    {
        get
        {
            if (skeletonAnimation == null)
                skeletonAnimation = GetComponent<SkeletonAnimation>();
            return skeletonAnimation;
        }
    }

    /// <summary>
    /// 左右翻转
    /// </summary>
    public void setFlipX()
    {
        // This toggles the flip, so two calls restore the original facing.
        spine.Skeleton.FlipX = !spine.Skeleton.FlipX;
    }

    /// <summary>
    /// 在轨道上播放动画
    /// </summary>
    public TrackEntry setAnimation(int trackIndex, string animName, bool loop)
    {
        return spine.AnimationState.SetAnimation(trackIndex, animName, loop);
    }
}
