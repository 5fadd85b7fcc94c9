/*
 * Each frame, SliderMove polls pointer input to track a drag on objects tagged "musicbox". On a
 * press it casts a 2D ray at the pointer's world position; if the hit collider has that tag, it
 * stores the object in hitObj and the screen position in InputStartPOS. While the pointer is held
 * and hitObj is set, it converts the pointer to a world position. On release it clears hitObj. iOS
 * and Android use a single touch, Windows editor and player use the left mouse button, and any
 * other platform does nothing.
 */
using UnityEngine;

public class MusicBoxManager : MonoBehaviour {

    /// <summary>
    /// The grabbed object. It is non-null from a press on a "musicbox" collider until release, and
    /// it gates the drag and release steps.
    /// </summary>
    private GameObject       hitObj;
    /// <summary>
    /// Screen-space pointer position, recorded at the same moment hitObj is set.
    /// </summary>
    private Vector3 InputStartPOS;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        SliderMove();
    }



    public void SliderMove()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            // Only exactly one touch is handled. With two or more fingers every phase is skipped,
            // so hitObj stays set until a later single-touch release.
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    Vector3 Inputpos = Input.mousePosition;
                    // Sets depth to the camera's distance from the origin. For example, a camera
                    // at z = -10 gives depth 10, so the point lands on the z = 0 plane when the
                    // camera looks along +z.
                    Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                    // A zero-direction ray acts as a point query, returning the 2D collider under
                    // the pointer if there is one.
                    RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Inputpos), Vector2.zero, 1000);
                    if (hit.collider != null)
                    {
                        if (hit.collider.tag == "musicbox")
                        {
                            hitObj = hit.collider.gameObject;
                            InputStartPOS = Input.mousePosition;
                            return;
                        }
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    if (hitObj != null)
                    {
                        Vector3 Inputpos = Input.mousePosition;
                        Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                        Vector3 InputWorldPos = Camera.main.ScreenToWorldPoint(Inputpos);
                    }
                }
                else if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    if (Input.touches[0].phase != TouchPhase.Canceled && hitObj != null)
                    {
                        hitObj = null;
                    }

                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // Down, held and up are checked separately in the same frame, so on the press frame
            // the held block also runs with the new hitObj.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 Inputpos = Input.mousePosition;
                Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Inputpos), Vector2.zero, 1000);
                if (hit.collider != null)
                {
                    if (hit.collider.tag == "musicbox")
                    {
                        hitObj = hit.collider.gameObject;
                        InputStartPOS = Input.mousePosition;
                    }
                }
            }
            if (Input.GetMouseButton(0))
            {
                if (hitObj != null)
                {
                    Vector3 Inputpos = Input.mousePosition;
                    Inputpos.z = Mathf.Abs(Camera.main.transform.position.z);
                    Vector3 InputWorldPos = Camera.main.ScreenToWorldPoint(Inputpos);
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (hitObj != null)
                {
                    hitObj = null;
                }

            }
        }
    }


}
