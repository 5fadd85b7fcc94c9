/*
 * Watches a rolling ball in a maze. If the ball falls below local y -0.1, it is frozen and the
 * game is reset, and a looping roll sound plays only while its speed is above 2. Touching a
 * trigger named Next levels the maze, lifts away the current child of MazeBedded and records the
 * ball's position. Staying in End hides that child and ends the game.
 */
using DG.Tweening;
using UnityEngine;

public class CollisionManager : MonoBehaviour
{
    /// <summary>
    /// Index of the child of MazeBedded that is now in use. It goes up only when the lift tween
    /// finishes.
    /// </summary>
    int BeddedIndex;
    void Start()
    {

    }


    void Update()
    {
        if (transform.localPosition.y <= -0.1f)
        {
            transform.GetComponent<Rigidbody>().isKinematic = true;
            BallanceManager.instance().ResetGame();//迷宫走失
        }

        if(transform.GetComponent<Rigidbody>().velocity.magnitude>2)
        {
            // The looping sound exists as a child named moveBall. Find keeps a second copy from
            // starting and tells whether there is one to recycle.
            if(transform.Find("moveBall")==null)
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "moveBall",true,0.7f);
        }
        else
        {
            if (transform.Find("moveBall") != null)
                AudioManager.instance().RecycleObj(transform,"moveBall");
        }
    }


    private void OnTriggerStay(Collider other)//end结束
    {
        if (other.name == "End")
        {
            //终点
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropBall",false);
            BallanceManager.instance().MazeBedded.GetChild(BeddedIndex).gameObject.SetActive(false);
            //游戏结束
            BallanceManager.instance().GameEnd();
        }
    }
    private void OnTriggerExit(Collider other)
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.name == "Next")
        {
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "dropBall",false);
            BallanceManager.instance().Maze.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f);
            BallanceManager.instance().MazeBedded.GetChild(BeddedIndex).DOMoveY(100, 1).OnComplete(() =>
            {
                BallanceManager.instance().MazeBedded.GetChild(BeddedIndex).gameObject.SetActive(false);
                BeddedIndex++;
            });


            // The ball's position is stored right away, while the lift tween is still running.
            BallanceManager.instance().NextPos = this.transform.localPosition;
        }
    }
}
