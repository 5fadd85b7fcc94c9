/*
 * Plays a looping rolling sound while the physics ball moves and passes the ball's trigger
 * contacts to RollerManager. The sound is a child of the ball's grandparent named "moveBall", so
 * only one runs at a time, and it is recycled when the ball slows or the game ends.
 */
using UnityEngine;

/// <summary>
/// 滚弹跳
/// </summary>
public class RollerBall : MonoBehaviour {
	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
        if(!RollerManager.instance().isEnd)
        {
            if (transform.GetComponent<Rigidbody>().velocity.magnitude > 0.01f)
            {
                // Checks for an existing "moveBall" child so that a new looped sound isn't started
                // every frame.
                if (transform.parent.parent.Find("moveBall") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform.parent.parent, "moveBall", true, 0.7f);
                }
            }
            else if (transform.parent.parent.Find("moveBall") != null)
            {
                AudioManager.instance().RecycleObj(transform.parent.parent, "moveBall");
            }
        }
        else
        {
            if (transform.parent.parent.Find("moveBall") != null)
            {
                AudioManager.instance().RecycleObj(transform.parent.parent, "moveBall");
            }
        }
    }

    /// <summary>
    /// Runs on every physics step while the ball overlaps a trigger: other triggers keep reporting
    /// their name, while A2 ends the game once, guarded by isEnd.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if(other.name != "A2")
        {
            RollerManager.instance().BallChangePos(other.name);
        }
        else
        {
            if(!RollerManager.instance().isEnd)
                RollerManager.instance().GameEnd();
        }
    }
    private void OnTriggerExit(Collider other)
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {

    }
}
