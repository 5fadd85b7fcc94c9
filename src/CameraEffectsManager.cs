/*
 * Switches among three camera filter components on the same object so that a chosen effect turns
 * the other two off, then stores the chosen effect number in the save. The components are looked
 * up in Start, so changeEffect needs Start to have run first.
 */
using UnityEngine;

public class CameraEffectsManager : MonoBehaviour
{
    CameraFilterPack_TV_Old_Movie oldMovie;//中期boss监视的扫描线
    CameraFilterPack_AAA_BloodOnScreen bossKilling;//boss出现的屏幕血液滑落
    CameraFilterPack_Drawing_Paper3 shanHui;//第八幕闪灰
    static CameraEffectsManager _instance;
    public static CameraEffectsManager instance()
    {
        return _instance;
    }
    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        oldMovie = this.GetComponent<CameraFilterPack_TV_Old_Movie>();
        bossKilling = this.GetComponent<CameraFilterPack_AAA_BloodOnScreen>();
        shanHui = this.GetComponent<CameraFilterPack_Drawing_Paper3>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Every listed case disables the other two filters before enabling its own; an enum value
    /// without a case changes nothing but is still saved.
    /// </summary>
    public void changeEffect(ConstPara.cameraEffects effect)
    {
        switch (effect)
        {
            case ConstPara.cameraEffects.none:
                oldMovie.enabled = false;
                bossKilling.enabled = false;
                shanHui.enabled = false;
                break;
            case ConstPara.cameraEffects.oldMovie:
                bossKilling.enabled = false;
                shanHui.enabled = false;
                oldMovie.enabled = true;
                break;
            case ConstPara.cameraEffects.bossKilling:
                oldMovie.enabled = false;
                shanHui.enabled = false;
                bossKilling.enabled = true;
                break;
            case ConstPara.cameraEffects.shanHui:
                oldMovie.enabled = false;
                bossKilling.enabled = false;
                shanHui.enabled = true;
                break;
        }

        // The effect is stored as its integer value in text form, for example 2 becomes "2";
        // nothing is saved when no save is loaded.
        if (Game.Util.Singleton<DataManager>.Instance.save != null)
            Game.Util.Singleton<DataManager>.Instance.save.camEffect = ((int)effect).ToString();
    }
}
