/*
 * Moves ControlObject by dragging an on-screen joystick on iPhone and Android, or by following the
 * mouse on Windows, and switches the object's light animation on or off. OnEnable assigns the
 * Animator controller from MainManager, builds the joystick under the HUD child on mobile, and
 * sets the light from saved power. When StageManager has a stage, that light decision is put off
 * until the stage's endStage event fires. MainManager.sheHunLightIsOn holds the light state and is
 * written by OnEnable, OpenLight and OnDestroy. Update returns early while a stage exists.
 */
using System.Collections.Generic;
using UnityEngine;

//触摸摇杆
public class TouchJoystick : MonoBehaviour
{

    /// <summary>
    /// 控制的对象
    /// </summary>
    public Transform ControlObject;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    /// <summary>
    /// Instantiated once on mobile and reused on later enables; it stays null on other platforms,
    /// so JoystickManager is only safe to call on mobile.
    /// </summary>
    GameObject Joystick;
    Transform target;//摇杆轴
    /// <summary>
    /// Half the joystick's rect width; a 200-wide joystick lets the thumb travel 100 local units
    /// from its centre.
    /// </summary>
    float radius; //摇杆轴运动范围
    Vector2 position;//运动方向
    float ControlMoveX;
    float ControlMoveY;
    RectTransform thumb;//摇杆轴Rtram
    void OnEnable()
    {
        // Adds an Animator when one is missing, so every SetTrigger call later in this class has a
        // component to act on.
        if (ControlObject.GetComponent<Animator>() == null)
        {
            ControlObject.gameObject.AddComponent<Animator>();
        }
        ControlObject.GetComponent<Animator>().runtimeAnimatorController = MainManager.instance().sheHunLight;
        MainManager.instance().ControlObject = ControlObject;
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (Joystick == null)
                Joystick = Object.Instantiate(MainManager.instance().Joystick, transform.Find("HUD"));
            target = Joystick.transform.Find("rockerShaft");
            thumb = target.GetComponent<RectTransform>();
            radius = Joystick.GetComponent<RectTransform>().rect.width * 0.5f;
            Joystick.SetActive(false);
        }
        //联机
        if (StageManager.instance().stage != null)
        {
            // The light is set when the stage ends; OpenLight then removes itself, so each
            // subscription fires once.
            StageManager.instance().endStage += OpenLight;
        }
        else if (Game.Util.Singleton<DataManager>.Instance.save.shehunLightCurentPower > 0)
        {
            // A light that is already on only replays "Light" with no sound; otherwise "Open"
            // plays, the rise sound plays and the shared flag is set.
            if (MainManager.instance().sheHunLightIsOn)
            {
                ControlObject.GetComponent<Animator>().SetTrigger("Light");
            }
            else
            {
                ControlObject.GetComponent<Animator>().SetTrigger("Open");
                // The sound is played only when ControlObject has no child with this name.
                if (ControlObject.Find("shLightUp") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, ControlObject, "shLightUp", false, 1f);
                }
                MainManager.instance().sheHunLightIsOn = true;
            }
        }
        else
        {
            ControlObject.GetComponent<Animator>().SetTrigger("Off");
            if (ControlObject.Find("shLightOff") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, ControlObject, "shLightOff", false, 1f);
            }
            MainManager.instance().sheHunLightIsOn = false;
        }
    }
    /// <summary>
    /// Applies the same power check as OnEnable's no-stage branch; the event's argument list is
    /// ignored.
    /// </summary>
    void OpenLight(List<System.Object> p)
    {
        if (Game.Util.Singleton<DataManager>.Instance.save.shehunLightCurentPower > 0)
        {
            if (MainManager.instance().sheHunLightIsOn)
            {
                ControlObject.GetComponent<Animator>().SetTrigger("Light");
            }
            else
            {
                ControlObject.GetComponent<Animator>().SetTrigger("Open");
                if (ControlObject.Find("shLightUp") == null)
                {
                    AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, ControlObject, "shLightUp", false, 1f);
                }
                MainManager.instance().sheHunLightIsOn = true;
            }
        }
        else
        {
            ControlObject.GetComponent<Animator>().SetTrigger("Off");
            if (ControlObject.Find("shLightOff") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, ControlObject, "shLightOff", false, 1f);
            }
            MainManager.instance().sheHunLightIsOn = false;
        }
        StageManager.instance().endStage -= OpenLight;
    }
    void OnDestroy()
    {
        // Needs a FirstPersonScene on the same object; the light is switched off only when its
        // isExtend flag is false.
        if (transform.GetComponent<FirstPersonScene>().isExtend == false)
        {
            ControlObject.GetComponent<Animator>().SetTrigger("Off");
            if (ControlObject.Find("shLightOff") == null)
            {
                AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, ControlObject, "shLightOff", false, 1f);
            }
            MainManager.instance().sheHunLightIsOn = false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        //联机
        if (StageManager.instance().stage != null)
        {
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            JoystickManager();
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            Vector3 ScreenMoustPos;
            ScreenMoustPos = Input.mousePosition;
            // Uses the camera's distance from z = 0 as depth; for a camera at z = -10 looking
            // along z, the cursor maps onto the z = 0 plane.
            ScreenMoustPos.z = Mathf.Abs(Camera.main.transform.position.z);
            Vector3 WorldMoust = Camera.main.ScreenToWorldPoint(ScreenMoustPos);
            // Only x and y follow the cursor; the object keeps its own depth.
            ControlObject.position = new Vector3(WorldMoust.x, WorldMoust.y, ControlObject.position.z);
        }
    }
    public void JoystickManager()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Presses that either UITest call reports as hitting UI never show the joystick.
            if (MainManager.instance().UITest(Input.mousePosition)) return;
            if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition)) return;
            Vector3 ScreenMoustPos;
            ScreenMoustPos = Input.mousePosition;
            ScreenMoustPos.z = Mathf.Abs(Camera.main.transform.position.z);
            Vector3 WorldMoust = Camera.main.ScreenToWorldPoint(ScreenMoustPos);
            // A tap inside the light's area around ControlObject does not open the joystick.
            if (IsonsheHun(WorldMoust)) return;
            Joystick.SetActive(true);
            // Offsets the tap from screen centre: a tap at (800, 300) on a 1920x1080 screen puts
            // the joystick at (-160, -240).
            var tmpX = Input.mousePosition.x - Screen.width / 2f;
            var tmpY = Input.mousePosition.y - Screen.height / 2f;
            var pos = new Vector2(tmpX, tmpY);
            Joystick.transform.localPosition = pos;
        }
        // Drag handling runs only after a press has shown the joystick.
        if (Input.GetMouseButton(0) && Joystick.activeSelf)
        {
            if (MainManager.instance().UITest(Input.mousePosition)) return;
            if (MainManager.instance().UITest(Input.mousePosition, Input.mousePosition)) return;
            Vector3 ScreenMoustPos;
            ScreenMoustPos = Input.mousePosition;
            ScreenMoustPos.z = Mathf.Abs(Camera.main.transform.position.z);
            Vector3 WorldMoust = Camera.main.ScreenToWorldPoint(ScreenMoustPos);
            if (IsonsheHun(WorldMoust)) return;
            Vector3 worldPos;
            // Projects the finger onto the joystick's plane and moves the thumb there.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(Joystick.transform as RectTransform, Input.mousePosition, Camera.main, out worldPos))
                thumb.position = worldPos;
            if (target.localPosition.magnitude > radius)
            {
                target.localPosition = Vector3.ClampMagnitude(target.localPosition, radius);
            }

            position = target.localPosition;
            // For any radius above 2, InverseLerp clamps to 1, so this just normalises; thumb (50,
            // 0) with radius 100 gives (0.5, 0).
            position = (position / radius) * Mathf.InverseLerp(radius, 2f, 1f);

            // The scaled offset is added to the current position each frame, so holding the thumb
            // still keeps the object moving.
            ControlMoveX = ControlObject.localPosition.x + (position.x) * ConstPara.instance().JoystickMoveSpeed;
            ControlMoveY = ControlObject.localPosition.y + (position.y) * ConstPara.instance().JoystickMoveSpeed;
            // Integer division sets the bound: width 1920 gives ±12 local units, and height 1080
            // gives ±7 in the next check.
            if (Mathf.Abs(ControlMoveX) > (Screen.width / 150))
            {
                if (ControlMoveX > 0) { ControlMoveX = Screen.width / 150; }
                else if (ControlMoveX < 0) { ControlMoveX = -(Screen.width / 150); }
            }
            if (Mathf.Abs(ControlMoveY) > (Screen.height / 150))
            {
                if (ControlMoveY > 0) { ControlMoveY = Screen.height / 150; }
                else if (ControlMoveY < 0) { ControlMoveY = -(Screen.height / 150); }
            }
            ControlObject.localPosition = new Vector3(ControlMoveX, ControlMoveY, ControlObject.localPosition.z);

        }
        // Release clears the direction and hides the joystick until the next press.
        if (Input.GetMouseButtonUp(0))
        {
            position = Vector2.zero;
            target.localPosition = transform.position;
            Joystick.SetActive(false);
        }
    }
    /// <summary>
    /// 判断世界坐标点点击生灵
    /// </summary>
    public bool IsonsheHun(Vector3 Pos)
    {
        // This is a square test, not a circle: with a light range of 5, points within 4 units on
        // both x and y count as hits. The method needs a Light on ControlObject.
        float S_R = ControlObject.GetComponent<Light>().range * 0.8f;
        if (Mathf.Abs(ControlObject.position.x - Pos.x) <= S_R && Mathf.Abs(ControlObject.position.y - Pos.y) <= S_R)
        {
            return true;
        }
        return false;

    }
}
