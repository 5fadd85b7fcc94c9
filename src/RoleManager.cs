/*
 * Drives a scripted character. PlayCmd parses '$'-separated commands and either tweens the
 * character along x with a looping animation or destroys it. RoleMove flips the animator when the
 * direction changes, keeps one tween at a time and calls the end callback when the move finishes,
 * at once for very short moves.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RoleManager : MonoBehaviour
{
    public  enum faceDir
    {
        left,
        right
    }

    public string rName;

    public faceDir curentFaceDir;

    SpineAnimator animator;

    Tweener dgAnim;
    void Awake()
    {
        animator = GetComponent<SpineAnimator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayCmd(string cmd)
    {
        // A move reads move$x$animation$speed, e.g. 'move$12.5$walk$3' walks to x=12.5 at 3 units
        // per second; missing fields throw.
        string[] strs = cmd.Split('$');
        string cmdName = strs[0];
        switch(cmdName)
        {
            case "move":
                Vector3 des = new Vector3(float.Parse(strs[1]),this.transform.position.y,this.transform.position.z);
                RoleMove(des,strs[2],float.Parse(strs[3]),moveEnd,null);
                break;
            case "des":
                Destroy(this.gameObject);
                break;
        }
    }

    public void RoleMove(Vector3 movepos,string startAnimName,float speet,MainManager.VoidFanction moveEndEvent,List<object> p = null)
    {
        // Killing any running tween first means a new move replaces the old one without the old
        // end callback firing.
        if(dgAnim != null)
        {
            dgAnim.Kill();
            dgAnim = null;
        }

        // The animator is flipped only when the target lies against the current facing; an equal x
        // keeps the facing.
        if(this.transform.position.x < movepos.x && curentFaceDir == faceDir.left)
        {
            animator.setFlipX();
            curentFaceDir = faceDir.right;
        }
        else if(this.transform.position.x > movepos.x && curentFaceDir == faceDir.right)
        {
            animator.setFlipX();
            curentFaceDir = faceDir.left;
        }

        // Duration is distance over speed, so 6 units at speed 3 take 2 seconds; under 0.1 seconds
        // the role does not move and the callback runs at once.
        float moveTime = Mathf.Abs(movepos.x - this.transform.position.x) / speet;
        if(moveTime >= 0.1f)
        {
            dgAnim = this.transform.DOMoveX(movepos.x,moveTime).SetEase(Ease.Linear).OnStart(()=>{
                animator.setAnimation(0,startAnimName,true);
            }).OnComplete(()=>{
                moveEndEvent(p);
                dgAnim.Kill();
                dgAnim = null;
            });
        }
        else
        {
            moveEndEvent(p);
        }
    }

    /// <summary>
    /// Default move end, which returns to the stand animation named by rName plus _stand.
    /// </summary>
    void moveEnd(List<object> p = null)
    {
        animator.setAnimation(0,rName + "_stand",true);
    }
}
