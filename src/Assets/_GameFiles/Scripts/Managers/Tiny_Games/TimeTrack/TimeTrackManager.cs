/*
 * Shows and speeds up the in-game clock. Each frame, the dial angle and the time text come from
 * the saved minute count. While the left button is held over the collider named Expedite,
 * Time.timeScale and MainManager.cvTimeSpeed are raised until the button is released anywhere.
 */
using Util = Game.Util;
using UnityEngine;
using UnityEngine.UI;

public class TimeTrackManager : MonoBehaviour
{
    FirstPersonScene firstPersonScene;
    public Transform WatchClock;
    bool isExpedite;
    public Text TimeText;
    private static TimeTrackManager _instance;
    public static TimeTrackManager instance()
    {
        return _instance;
    }

    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        firstPersonScene =transform.GetComponent<FirstPersonScene>();
    }

    // Update is called once per frame
    void Update()
    {
        TimeTrack();
        // While speeding up, Expedite already calls WatchClockRot, so this call is skipped to
        // avoid updating the dial twice in one frame.
        if (!isExpedite)
        {
            WatchClockRot();
        }
    }

    public void TimeTrack()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 origin = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 mousePosInRender1 = Input.mousePosition;
            mousePosInRender1.z = origin.z;
            Vector3 mousePosInRender = Input.mousePosition;
            mousePosInRender.z = Mathf.Abs(Camera.main.transform.position.z);
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePosInRender), Vector2.zero, 1000);
            if (hit.collider != null)
            {
                if (hit.collider.name == "Expedite")
                {
                    isExpedite = true;
                    Expedite();
                }
            }
        }
        // Release is checked outside the hit test, so letting go anywhere restores normal speed.
        if (Input.GetMouseButtonUp(0))
        {
            isExpedite = false;
            Time.timeScale = 1;
            MainManager.instance().cvTimeSpeed = 1;
        }
    }

    public void Expedite()
    {
        Time.timeScale = ConstPara.virTimeSpeedUpAddtive;
        MainManager.instance().cvTimeSpeed = ConstPara.virTimeSpeedUpAddtive / 10;
        Util.Singleton<DataManager>.Instance.save.virtuallyGameTimeMinite.setValue( Util.Singleton<DataManager>.Instance.save.virtuallyGameTimeMinite.getValue());
        WatchClockRot();
    }

    public void WatchClockRot()
    {
        // A quarter degree per minute turns the dial once every 1440 minutes. For example, 120
        // minutes gives -30 degrees, and the negative sign turns the dial clockwise as seen from a
        // camera at negative z.
        float angle = -Util.Singleton<DataManager>.Instance.save.virtuallyGameTimeMinite.getValue() * 0.25f;
        WatchClock.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));

        IntToTime(Util.Singleton<DataManager>.Instance.save.virtuallyGameTimeMinite.getValue());
    }
    public void IntToTime(int index)
    {
        // index / 60 is integer division: 1505 minutes gives 25, then 25 % 24 = 1 hour, and 1505 %
        // 60 = 5, shown as "1:5" with no zero padding.
        float m = index / 60 % 24;
        float n = index % 60;
        TimeText.text = m.ToString() + ":" + n.ToString();
    }
}
