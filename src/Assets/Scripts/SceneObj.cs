/*
 * Marks a scene root with its view mode and indoor or outdoor setting. It tells the weather
 * manager about the scene when it starts and refreshes its scene props each time it is enabled.
 */
using UnityEngine;

/// <summary>
/// 场景根物体：记录场景的视角模式(横版/第一人称)和室内外环境，天气按环境显示
/// </summary>
public class SceneObj : MonoBehaviour
{
    public enum SceneVibe
    {
        inDoor,         //室内
        halfOutdoor,    //半室外(屋檐、窗边)
        absOutdoor      //室外
    }

    public ConstPara.GameMode mode;
    public SceneVibe _sceneVibe;
    public bool isNeedLightShow;    //下雷雨时是否显示闪电

    protected void Start()
    {
        //天气按本场景的室内外显示(天气管理器启用后)
        if (WeatherManager.instance() != null && WeatherManager.instance().gameObject.activeInHierarchy)
        {
            WeatherManager.instance().changeShowWhenChangeScene(this);
        }
    }

    protected void OnEnable()
    {
        //场景重新显示时，场景物体按当前进度显示
        foreach (SceneItem item in GetComponentsInChildren<SceneItem>(true))
        {
            // Inactive children are included, so hidden props are brought up to date as well.
            item.updateSelfState();
        }
    }
}
