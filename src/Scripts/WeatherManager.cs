/*
 * Drives the scene's weather through WeatherMaker. changeWeather records the requested type and
 * toggles rain, snow, wind and intensity on the configuration script; lightRain also starts
 * periodic lightning. changeShowWhenChangeScene adapts the active precipitation to the scene's
 * vibe through collision, emitter depth, mist, sorting and rain volume, and decides whether
 * lightning is drawn or only heard. Update counts time while lightning is on and fires strikes at
 * random intervals. Lightninglayer, isShow, isLightning and mtime are shared by the scene pass,
 * the timer and LightningStart/LightningEnd.
 */
using DigitalRuby.WeatherMaker;
using System.Collections.Generic;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

/*
 * 天气系统
 */ 
public class WeatherManager : MonoBehaviour
{
    public enum weatherType
    {
        rainDrop,
        snow,

        lightRain,
        none,
    }

    /// <summary>
    /// The current weather, read by changeShowWhenChangeScene to choose which precipitation to
    /// adjust.
    /// </summary>
    public weatherType wType = weatherType.none;

    private  static WeatherManager _instance;

    public WeatherMakerConfigurationScript weatherCtr;

    

    public WeatherMakerScript weatherMaker;

    public GameObject Lightning;
    /// <summary>
    /// Layer handed to each spawned lightning; every assignment shown sets it to -1.
    /// </summary>
    private int Lightninglayer = -1;
    /// <summary>
    /// True draws a lightning prefab, false plays only a lightning sound. The scene pass sets it
    /// for lightRain, and LightningEnd resets it to true.
    /// </summary>
    private bool isShow = true;



    private bool isLightning = false;

    /// <summary>
    /// Seconds accumulated toward the next strike.
    /// </summary>
    private float mtime = 0;

    [HideInInspector]
    public bool isFlame = false;

    /// <summary>
    /// Stage ids during which the lightning timer is paused.
    /// </summary>
    public List<string> stageID;


    public static WeatherManager instance()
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
    }

    // Update is called once per frame
    void Update()
    {
        if (isLightning)
        {

            // A new threshold of 15 to 24 whole seconds is drawn every frame, so a strike fires on
            // the first frame whose draw is not above mtime. At mtime 16, a draw of 15 fires and a
            // draw of 20 waits.
            int randomtime = UnityEngine.Random.Range(15, 25);
            // Time accumulates only when there is no stage or the current stage id is not in
            // stageID. Inside a listed stage the timer pauses but keeps its value.
            if (StageManager.instance().stage==null || ( StageManager.instance().stage!=null && !stageID.Contains(StageManager.instance().stage.id)))
            {
                mtime += Time.deltaTime;
            }


            if (mtime>= randomtime)
            {

                LightningPlay(Lightninglayer, isShow);
                mtime = 0;
            }
        }


    }




    /// <summary>
    ///天气更改
    /// </summary>
    /// <param name="type">更改天气类型</param>
    /// <param name="intensity">强度</param>
    public void changeWeather(weatherType type,float intensity=0)
    {
        // wType is written before the switch, so changeToNor below sees none and switches off both
        // rain and snow, not just the previous weather.
        wType = type;
        switch (type)
        {
            case weatherType.none:
                changeToNor();
                LightningEnd();
                break;
            case weatherType.rainDrop:
                RainDrop(intensity);
                LightningEnd();
                break;
            case weatherType.lightRain:
                RainDrop(intensity);
                // Starts lightning with the layer and isShow left by the last scene pass or
                // LightningEnd, firing one strike immediately.
                LightningStart();
                break;
            case weatherType.snow:
                SnowDrop(intensity);
                LightningEnd();
                break;


            default: break;
        }
    }

    private void RainDrop(float intensity)
    {
        // Snow is switched off before rain is switched on. Unlike SnowDrop, rain is not passed
        // through changeShowWhenChangeScene here.
        weatherCtr.SnowToggleChanged(false);
        weatherCtr.RainToggleChanged(true);
        weatherCtr.IntensitySliderChanged(intensity);
        weatherCtr.WindToggleChanged(false);
    }
    private void SnowDrop(float intensity)
    {
        weatherCtr.RainToggleChanged(false);
        weatherCtr.SnowToggleChanged(true);
        weatherCtr.IntensitySliderChanged(intensity);
        weatherCtr.WindToggleChanged(true);

        // Fits the snow right away to the SceneObj on MainManager's current scene.
        changeShowWhenChangeScene(MainManager.instance().Scene.GetComponent<SceneObj>());

    }
    /// <summary>
    /// 改为originalState
    /// </summary>
    private void changeToNor()
    {

        weatherCtr.IntensitySliderChanged(0);

        weatherCtr.WindToggleChanged(false);
        // Zeroes the particle intensity of whichever precipitation wType names; with none, both
        // rain and snow are cleared.
        switch (wType)
        {
            case weatherType.rainDrop:

                weatherCtr.RainToggleChanged(false);
                weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().Intensity = 0;
                break;
            case weatherType.lightRain:
                weatherCtr.RainToggleChanged(false);
                weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().Intensity = 0;
                break;
            case weatherType.snow:
                weatherCtr.SnowToggleChanged(false);
                weatherMaker.Snow.GetComponent<WeatherMakerFallingParticleScript2D>().Intensity = 0;
                break;
            case weatherType.none:
                weatherCtr.RainToggleChanged(false);
                weatherCtr.SnowToggleChanged(false);

                weatherMaker.Snow.GetComponent<WeatherMakerFallingParticleScript2D>().Intensity = 0;
                weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().Intensity = 0;
                break;

        }




    }
    /// <summary>
    /// 根据场景环境设置天气显示
    /// </summary>
    /// <param name="sceneObj"></param>
    public void changeShowWhenChangeScene(SceneObj sceneObj)
    {

        switch (wType)
        {
            case weatherType.rainDrop:
                // Depth and loudness per vibe: outdoors z 0, collisions on, volume 1. Half
                // outdoors z -6, volume 0.7; indoors z -100, volume 0.3; collisions are off in
                // both.
                switch (sceneObj._sceneVibe)
                {
                    case SceneObj.SceneVibe.absOutdoor:
                   
                        weatherMaker.CollisionEnabled = true;
                        weatherMaker.Rain.transform.position = new Vector3(0, 0, 0);
                       // Mist is turned on only at precipitation intensity 0.7 or more. At 0.5 it
                       // is neither turned on here nor turned off indoors, so it keeps its
                       // previous state.
                       if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            // Requires a child named RainMistParticleSystem under the Rain object,
                            // found by Transform.Find.
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                        weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().setCurrentAudio(1);
                       
                        break;
                    case SceneObj.SceneVibe.halfOutdoor:
                     
                        weatherMaker.CollisionEnabled = false;
                        weatherMaker.Rain.transform.position = new Vector3(0, 0, -6f);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                        weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().setCurrentAudio(0.7f);
                      
                        break;
                    case SceneObj.SceneVibe.inDoor:
                        
                        weatherMaker.CollisionEnabled = false;
                        weatherMaker.Rain.transform.position = new Vector3(0, 0, -100f);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").gameObject.SetActive(false);
                        }
                        weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().setCurrentAudio(0.3f);
                      
                        break;
                }
                break;
            case weatherType.lightRain:
                switch (sceneObj._sceneVibe)
                {
                    case SceneObj.SceneVibe.absOutdoor:
                       
                        weatherMaker.CollisionEnabled = true;
                        weatherMaker.Rain.transform.position = new Vector3(0, 0, 0);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                        weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().setCurrentAudio(1);
                        break;
                    case SceneObj.SceneVibe.halfOutdoor:
                       
                        weatherMaker.CollisionEnabled = false;
                        weatherMaker.Rain.transform.position = new Vector3(0, 0, -6f);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                        weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().setCurrentAudio(0.7f);
                       
                        break;
                    case SceneObj.SceneVibe.inDoor:
                       
                        weatherMaker.CollisionEnabled = false;
                        weatherMaker.Rain.transform.position = new Vector3(0, 0, -100f);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Rain.transform.Find("RainMistParticleSystem").gameObject.SetActive(false);
                        }
                        weatherMaker.Rain.GetComponent<WeatherMakerFallingParticleScript2D>().setCurrentAudio(0.3f);
                       
                        break;
                }
       

                // Whether strikes are drawn follows isNeedLightShow, and every vibe sets the layer
                // to -1.
                if (sceneObj.isNeedLightShow)
                {
                    switch (sceneObj._sceneVibe)
                    {
                        case SceneObj.SceneVibe.absOutdoor:
                            Lightninglayer = -1;
                        
                            break;
                        case SceneObj.SceneVibe.halfOutdoor:
                            Lightninglayer = -1;
                          
                            break;
                        case SceneObj.SceneVibe.inDoor:
                            Lightninglayer = -1;
                      
                            break;
                    }

                    isShow = true;
                }
                else
                {
                    Lightninglayer = -1;
                    isShow = false;
                  
                }
                break;
            case weatherType.snow:
                switch (sceneObj._sceneVibe)
                {
                    case SceneObj.SceneVibe.absOutdoor:
                       
                        weatherMaker.CollisionEnabled = true;
                        weatherMaker.Snow.transform.position = new Vector3(0, 0, 0);
                        // Outdoors and half outdoors, the falling snow draws in sorting layer Mid0
                        // at order 22. Indoors it moves to Default at -100, and its position is
                        // left unchanged.
                        weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingLayerName="Mid0";
                        weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingOrder=22;
                        // The explosion system is started only when it is not already active in
                        // the hierarchy, so repeated outdoor passes do not restart it; the other
                        // vibes turn it off.
                        if (!weatherMaker.Snow.transform.Find("SnowExplosionParticleSystem").gameObject.activeInHierarchy)
                        {
                            weatherMaker.Snow.transform.Find("SnowExplosionParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Snow.transform.Find("SnowExplosionParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Snow.transform.Find("SnowMistParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Snow.transform.Find("SnowMistParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                       
                        break;
                    case SceneObj.SceneVibe.halfOutdoor:
                      
                        weatherMaker.CollisionEnabled = false;
                        weatherMaker.Snow.transform.position = new Vector3(0, 0, -6f);
                        weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingLayerName = "Mid0";
                        weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingOrder = 22;
                        weatherMaker.Snow.transform.Find("SnowExplosionParticleSystem").gameObject.SetActive(false);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Snow.transform.Find("SnowMistParticleSystem").gameObject.SetActive(true);
                            weatherMaker.Snow.transform.Find("SnowMistParticleSystem").GetComponent<ParticleSystem>().Play();
                        }
                  
                        break;
                    case SceneObj.SceneVibe.inDoor:
                        
                        weatherMaker.CollisionEnabled = false;
                        weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingLayerName="Default";
                        weatherMaker.Snow.transform.Find("SnowFallParticleSystem").GetComponent<Renderer>().sortingOrder=-100;
                        weatherMaker.Snow.transform.Find("SnowExplosionParticleSystem").gameObject.SetActive(false);
                        if (weatherMaker.PrecipitationIntensity >= 0.7f)
                        {
                            weatherMaker.Snow.transform.Find("SnowMistParticleSystem").gameObject.SetActive(false);
                        }
                      
                        break;
                }
         
                break;
        }
       

    }

    /// <summary>
    /// 开始闪电
    /// </summary>
    public void LightningStart()
    {
        isLightning = true;
        // One strike at once; Update then schedules the rest.
        LightningPlay(Lightninglayer, isShow);
    }

    public void LightningPlay(int layer,bool isShow)
    {
        if (isShow)
        {
            // Each visible strike instantiates a new copy of the Lightning prefab and passes it
            // the layer.
            GameObject item = Instantiate(Lightning);
            item.GetComponent<LightningManger>().layer = layer;
        }
        else
        {
            // Random.Range with int bounds excludes the maximum, so the clip is lightning_1,
            // lightning_2 or lightning_3.
            string clipName = "lightning_"+Random.Range(1, 4);
            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, this.transform, clipName, false, 1);
        }
    }

    /// <summary>
    /// 结束闪电
    /// </summary>
    public void LightningEnd()
    {
        // Clears the timer and restores the defaults the scene pass would otherwise set, so the
        // next LightningStart draws strikes on layer -1 until a scene pass changes them.
        isLightning = false;
        mtime = 0;
        Lightninglayer = -1;
        isShow = true;
    }

  
    
}
