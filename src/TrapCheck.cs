/*
 * Detects the player stepping on a trap and starts it once. Start picks one of two idle variants,
 * and the first Player contact plays that variant's start animation and calls Trap.TrapTrigger.
 */
using UnityEngine;

public class TrapCheck : MonoBehaviour
{
    public Trap trap;
    private SpineAnimator animator;
    private string showIndex;
    bool isTrigger = false;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<SpineAnimator>();
        // The int Random.Range excludes its maximum, so showIndex is "1" or "2", giving bei1_loop
        // or bei2_loop; the same index later picks the start animation.
        showIndex = Random.Range(1, 3).ToString();
        animator.setAnimation(0, "bei" + showIndex + "_loop", false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerEnter2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                // isTrigger keeps Enter and Stay from firing the trap twice, and it is never reset
                // in this class, so each trap fires once.
                if(!isTrigger)
                {
                    isTrigger = true;
                    animator.setAnimation(0, "bei" + showIndex + "_start", false);
                    trap.TrapTrigger();
                }
                break;
            default:
                break;
        }
    }
    private void OnTriggerStay2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                if(!isTrigger)
                {
                    isTrigger = true;
                    animator.setAnimation(0, "bei" + showIndex + "_start", false);
                    trap.TrapTrigger();
                }
                break;
            default:
                break;
        }
    }
    private void OnTriggerExit2D(Collider2D collider)
    {
        switch (collider.gameObject.tag)
        {
            case "Player":
                
                break;
            default:
                break;
        }
    }
}
