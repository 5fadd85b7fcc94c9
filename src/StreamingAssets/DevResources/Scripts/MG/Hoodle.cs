/*
 * Tracks a ball: when its local z leaves the range -1 to 0.5, or it stays in a trigger under
 * "EndGame", it waits half a second, reports a score index to BouncyBallManager and returns to
 * BStartPos. The isend flag lets only one reset run at a time. A looping "moveBall" sound plays
 * while speed exceeds 0.02.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 小彈珠
/// </summary>
public class Hoodle : MonoBehaviour{

    private bool isend = true;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (transform.localPosition.z >= 0.5f || transform.localPosition.z <= -1f)
        {
            // Kinematic stops physics moving the ball during the reset wait; StartGamePos turns it
            // back off.
            transform.GetComponent<Rigidbody>().isKinematic = true;
            if (isend)
            {
                isend = false;
                // The index -1 marks an out-of-bounds ball instead of an EndGame slot.
                StartCoroutine(StartGamePos(-1));
            }
        }
        if (transform.GetComponent<Rigidbody>().velocity.magnitude>0.02f)
        {
            if (transform.Find("moveBall") == null)      
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "moveBall", true, 0.7f);
            }
        }else if(transform.Find("moveBall") != null)
        {
            AudioManager.instance().RecycleObj(transform, "moveBall");
        }
    }

    

    private void OnTriggerStay(Collider other)
    {
        if(other.transform.parent.name == "EndGame")
        {
            // The slot's sibling index becomes the score index.
            EndGame(other.transform.GetSiblingIndex());
            BouncyBallManager.instance().isGame = false;
        }
        else if(other.name == "ColliterGame")
        {
            BouncyBallManager.instance().isGame = false;
        }
        else if(other.name == "Gun" && !BouncyBallManager.instance().isGame)
        {

            BouncyBallManager.instance().isGame = true;
            // Reaching the Gun while no round runs starts one.
            BouncyBallManager.instance().GameScore(-1);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        
    }

    public void EndGame(int index)
    {
        if(isend)
        {
            isend = false;
            StartCoroutine(StartGamePos(index));
        }
        
    }


    public IEnumerator StartGamePos(int index)
    {
        yield return new WaitForSeconds(0.5f);
        BouncyBallManager.instance().GameScore(index);
        transform.localPosition = BouncyBallManager.instance().BStartPos;
        transform.GetComponent<Rigidbody>().isKinematic = false;
        // Cleared only after the reset, so triggers during the wait start no second coroutine.
        isend = true;
    }
}
