/*
 * Central audio service for the scene, reached through a static instance set in Awake. Sounds and
 * BGM are looked up by clip name, with an optional variant suffix from soundEffect. One-shot and
 * looping sources come from a per-type pool of prefab instances. They are found again by
 * GameObject name under their parent so they can be stopped and pooled. BGM lives on a child named
 * "BGM" under the main camera, and its volume runs a repeating fade-in and fade-out cycle that is
 * suspended while isTalking is set. Screen gamma and brightness go through SysLight on Windows and
 * through Android window attributes read back to the main thread.
 */
using Game.Util;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Searched by name through SoundChange; volume variants are extra clips whose names end in "_"
    /// plus the soundEffect value.
    /// </summary>
    public AudioClip[] sounds;
    /// <summary>
    /// Voice clips matched by exact name, without the soundEffect suffix.
    /// </summary>
    public List<AudioClip> Dubbings;

    public Transform AudioTransform;
    public GameObject prefab;
    /// <summary>
    /// Idle pooled objects keyed by the AudioType string. Entries are added only by RecycleObj. The
    /// dictionary exists only after Start, so GetObj and RecycleObj need Start to have run.
    /// </summary>
    private Dictionary<string, List<GameObject>> pool;
    /// <summary>
    /// Suffix selecting a sound variant; "0" means plain clip names are used for everything except
    /// "talkingPanle".
    /// </summary>
    [HideInInspector]
    public string soundEffect;

    private static AudioManager _instance;

    //当有对话的时候不对bgm进行改变，播放其他音效的时候不影响bgm
    [HideInInspector]
    public bool isTalking = false;

    /// <summary>
    /// The current BGM fade tween, shared by LoopChangeValue, AudioPlayEnd and setBgmVolum so each
    /// can kill the other's fade before starting its own.
    /// </summary>
    Tween audioHeadEndChange;

    /// <summary>
    /// Coroutine that waits for the end of the BGM clip to start the fade-out; stopped together
    /// with the tween.
    /// </summary>
    Coroutine audioHeadEndCor;
    /// <summary>
    /// The one reused voice-over source created by PlayDubbing; it is not returned to the pool by
    /// the code here.
    /// </summary>
    [HideInInspector]
    public GameObject currentDugAudio;
    public static AudioManager instance()
    {
        return _instance;
    }

    void Awake()
    {
        // Last Awake wins: a second AudioManager replaces the reference returned by instance().
        _instance = this;
    }
    // Use this for initialization
    void Start()
    {
        pool = new Dictionary<string, List<GameObject>>();
       // Applies the default settings once the pool exists, which can feed volume and brightness
       // back into this class.
       Canvas_Main.instance().SetPanle.GetComponent<SetManager>().DefaultSet();
    }


    public AudioClip GetSound(string audioname)
    {
        AudioClip result = null;
        if (sounds != null)
        {
            // No break, so if several clips share the resolved name the last one in the array is
            // returned; null when none match.
            for (int i = 0; i < sounds.Length; i++)
            {
                if (sounds[i].name == SoundChange(audioname))
                {
                    result = sounds[i];
                }
            }
        }
        return result;
    }
    //获取配音文件
    public AudioClip GetDubbing(string audioname)
    {
        // Returns the first matching clip. When nothing matches it logs and returns null, which
        // callers treat as "play nothing".
        if (Dubbings.Count > 0)
        {
            for (int i = 0; i < Dubbings.Count; i++)
            {
                if (Dubbings[i].name == audioname)
                {
                    return Dubbings[i];
                }
            }
        }
        Debug.Log("查无配音");
        return null;
    }
    //通过音效文件夹的类型来更改配音剪辑
    public string SoundChange(string audioname)
    {
        // The talking panel clip is always suffixed, even when soundEffect is "0", so a clip named
        // with "_0" must exist for it.
        if (audioname == "talkingPanle")
        {
            return audioname + "_" + soundEffect;
        }
        else
        {
            if (soundEffect == "0")
            {
                return audioname;
            }
            else
            {
                // E.g. audioname "door" with soundEffect "2" becomes "door_2" if such a clip
                // exists, otherwise falls back to "door".
                string audioName = audioname + "_" + soundEffect;
                if (ContainsName(audioName))
                {
                    return audioName;
                }
                else
                {
                    return audioname;
                }
            }
        }

    }

    public bool ContainsName(string audioname)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name == audioname)
            {
                return true;
            }
        }
        return false;
    }


    //////////////////设置音量相关//////////////////
    public void ALLAudioChange(float value)
    {
        // AudioListener.volume is global, so this scales every source at once, BGM fades included.
        AudioListener.volume = value;
    }
    public void AllAudioPush(bool isplay)
    {
        // true pauses all audio globally, false resumes it.
        AudioListener.pause = isplay;
    }
    SysLight _sysLight = new SysLight();
    /// <summary>
    /// Set from the Android UI thread and read in Update; volatile so the main thread sees the
    /// write. pendingBrightness is written before the flag is raised.
    /// </summary>
    private volatile bool brightnessReady = false;
    private float pendingBrightness = -1;
    void Update()
    {
        // UI objects are touched only here on the main thread, one frame after the Android
        // callback delivers a value.
        if (brightnessReady)
        {
            brightnessReady = false;
            Canvas_Main.instance().SetPanle.GetComponent<SetManager>().setLuminance.value = pendingBrightness;
            Canvas_Main.instance().SetPanle.GetComponent<SetManager>().OnLuminanceValueChange(pendingBrightness);
        }
    }
    public void LuminanceChange(float value)
    {
        SetApplicationBrightnessTo_win(value);
    }
    /// <summary> 调节亮度 </summary>
    public void SetApplicationBrightnessTo_win(float Brightness)
    {
        float min = 3;
        float max = 44;
        // Inverts and scales 0..1 onto gamma 44..3: Brightness 0 gives 44, 1 gives 3, 0.5 gives
        // 23.5, truncated to 23.
        float value = max + (min - max) * Brightness;
        _sysLight.SetGamma((int)value);
    }

    /// <summary> 获取亮度 </summary>
    public void GetApplicationBrightnessTo()
    {
        float Brightness = -1;
        AndroidJavaObject Activity = null;
        AndroidJavaClass Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        Activity = Player.GetStatic<AndroidJavaObject>("currentActivity");
        // Window attributes must be read on the Android UI thread, so the result is handed back
        // through pendingBrightness and brightnessReady instead of being returned.
        Activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            AndroidJavaObject window = null;
            window = Activity.Call<AndroidJavaObject>("getWindow");
            AndroidJavaObject LayoutParams = window.Call<AndroidJavaObject>("getAttributes");
            Brightness = LayoutParams.Get<float>("screenBrightness");
            pendingBrightness = Brightness;
            brightnessReady = true;
        }));
    }

    //////////////////通用配音音效//////////////////
    public GameObject GetObj(string audiotype)
    {
        GameObject result = null;
        // Takes the first idle object for this type, or instantiates the prefab under
        // AudioTransform when the list is missing or empty. The result is never null.
        if (pool.ContainsKey(audiotype))
        {
            if (pool[audiotype].Count > 0)
            {
                result = pool[audiotype][0];
                pool[audiotype].Remove(result);
            }
            else
            {
                result = GameObject.Instantiate(prefab, AudioTransform);
                result.name = audiotype;
            }
        }
        else
        {
            result = GameObject.Instantiate(prefab, AudioTransform);
            result.name = audiotype;
        }
        if (result != null)
        {
            result.SetActive(true);
        }
        return result;
    }
    //回收资源
    public void RecycleObj(Transform item, string audioname)
    {
        if (item == null)
        {
            return;
        }
        // Only the first child of item with that name is recycled, so same-named sounds under one
        // parent are returned one at a time.
        if (item.Find(audioname) == null)
        {
            return;
        }
        GameObject item1 = item.Find(audioname).gameObject;
        item1.GetComponent<AudioSource>().Stop();
        item1.transform.parent = AudioTransform;
        item1.transform.position = Vector3.zero;
        // Renamed back to its AudioType so the pool key matches the key GetObj asks for.
        item1.name = item1.GetComponent<AudioItem>().audioType.ToString();
        item1.SetActive(false);
        if (pool.ContainsKey(item1.name))
        {
            pool[item1.name].Add(item1);
        }
        else
        {
            pool.Add(item1.name, new List<GameObject>() { item1 });
        }
    }
    //BGM
    public void PlayBGM(string audioname)
    {
        AudioSource soundBG;

        // The BGM source is created once under the main camera and reused. It is non-spatial and
        // looping, so only its clip changes between calls.
        if (Camera.main.transform.Find("BGM") == null)
        {
            GameObject o = GameObject.Instantiate(prefab, Camera.main.transform);
            o.name = "BGM";
            o.GetComponent<AudioItem>().audioType = ConstPara.AudioType.bgm;
            soundBG = o.GetComponent<AudioSource>();
            soundBG.loop = true;
            soundBG.playOnAwake = true;
            soundBG.spatialBlend = 0;
            // "none" is the sentinel for silencing BGM while keeping the object.
            if (audioname == "none")
            {
                soundBG.clip = null;
                soundBG.Stop();

            }
            else
            {
                soundBG.clip = GetSound(audioname);
                soundBG.Play();
                // Starts the 10-second fade cycle; skipped inside LoopChangeValue while isTalking
                // is true.
                LoopChangeValue(soundBG, 10);
            }
        }
        else
        {
            AudioSource item = Camera.main.transform.Find("BGM").GetComponent<AudioSource>();
            if (item.isPlaying)
            {
                item.Stop();
            }
            if (audioname == "none")
            {
                item.clip = null;
                item.Stop();
            }
            else
            {
                item.clip = GetSound(audioname);
                item.Play();
                LoopChangeValue(item, 10);
            }
        }
    }
    /// <summary>
    /// 音频降低
    /// </summary>
    /// <param name="isReduce">true为降低，false为自动调节</param>
    public void setBgmVolum(bool isReduce)
    {
        // Any running fade cycle is cancelled first, so ducking is not overwritten by a pending
        // fade.
        if (audioHeadEndChange != null)
        {
            audioHeadEndChange.Kill(false);
            audioHeadEndChange = null;
        }
        if (audioHeadEndCor != null)
        {
            StopCoroutine(audioHeadEndCor);
            audioHeadEndCor = null;
        }
        if (Camera.main.transform.Find("BGM") != null)
        {
            var audio_source = Camera.main.transform.Find("BGM").GetComponent<AudioSource>();
            string clipName = audio_source.clip != null ? audio_source.clip.name : "";
            if (isReduce)
            {
                //降低
                isTalking = true;
                // Only these two clips are ducked, to 0.2 and 0.75. For any other clip the method
                // returns with isTalking set and the fade cycle stopped, leaving volume where it
                // was.
                switch (clipName)
                {
                    case "Ambient_6":
                        {
                            DOTween.To(() => audio_source.volume, r => audio_source.volume = r, 0.2f, 0.5f);
                            break;
                        }

                    case "Ambient_9":
                        DOTween.To(() => audio_source.volume, r => audio_source.volume = r, 0.75f, 0.5f);
                        break;


                    default:
                        return;
                }
            }
            else
            {
                //调节
                isTalking = false;
                // Restores full volume but does not restart the fade cycle; the next PlayBGM does
                // that.
                DOTween.To(() => audio_source.volume, r => audio_source.volume = r, 1, 0.5f);
            }

        }
        else
        {
            Debug.Log("BGM不存在");
        }
    }

    /// <summary>
    /// 当audio_source不在改变状态的时候，对其进行调节
    /// </summary>
    /// <param name="audio_source"></param>
    /// <param name="time"></param>
    public void LoopChangeValue(AudioSource audio_source, float time)
    {
        // While a dialogue is running the BGM volume is left alone.
        if (isTalking == true)//不需改变
        {
            return;
        }
        if (audioHeadEndChange != null)
        {
            audioHeadEndChange.Kill(false);
            audioHeadEndChange = null;
        }
        if (audioHeadEndCor != null)
        {
            StopCoroutine(audioHeadEndCor);
            audioHeadEndCor = null;
        }
        // Each cycle starts from silence and fades in over time seconds.
        audio_source.volume = 0;
        audioHeadEndChange = DOTween.To(() => audio_source.volume, r => audio_source.volume = r, 1, time);
        // Kill(false) above skips onComplete, so a cancelled cycle never restarts itself.
        audioHeadEndCor = StartCoroutine(AudioPlayEnd(audio_source, time));
    }

    IEnumerator AudioPlayEnd(AudioSource audio_source, float time)
    {
        // Waits so the fade-out ends with the clip: a 60 s clip and time 10 fades in over 0–10 s
        // and waits 50 s, then fades out over 50–60 s. The absolute value keeps clips shorter than
        // time from producing a negative wait.
        yield return new WaitForSeconds(Mathf.Abs(audio_source.clip.length - time));
        audioHeadEndChange = DOTween.To(() => audio_source.volume, r => audio_source.volume = r, 0, time);
        // Re-entering LoopChangeValue starts the next fade-in, giving an endless cycle until
        // isTalking or setBgmVolum stops it.
        audioHeadEndChange.onComplete = () => { LoopChangeValue(audio_source, 10); };
    }

    //通过配置表来播放当前的Audio
    public void AudioTOAudio(Transform item, string Audioname1, string Audioname2, float time)
    {
        AudioSource Audio;
        if (item.Find(Audioname1).GetComponent<AudioSource>() != null)
        {
            Audio = item.Find(Audioname1).GetComponent<AudioSource>();
            // Fades the named child to half volume, swaps in the second clip, then fades back to
            // full over the same duration.
            DOTween.To(() => Audio.volume, r => Audio.volume = r, 0.5f, time).OnComplete(() =>
            {
                Audio.clip = GetSound(Audioname2);
                // Renaming the GameObject keeps Find and RecycleObj working with the new sound
                // name.
                Audio.name = Audioname2;
                Audio.Play();
                DOTween.To(() => Audio.volume, r => Audio.volume = r, 1f, time);
            });
        }
    }

    /// <summary>
    /// 暂停播放BGM
    /// </summary>
    /// <param name="isplay"></param>
    public void PauseBGM(bool isplay)
    {
        if (Camera.main == null)
        {
            return;
        }
        for (int i = 0; i < Camera.main.transform.childCount; i++)
        {
            // Children whose names contain this text are paused and resumed along with the BGM.
            if (Camera.main.transform.GetChild(i).name.Contains("chacpter3_Room"))
            {
                if (isplay)
                {
                    Camera.main.transform.GetChild(i).GetComponent<AudioSource>().Play();
                }
                else
                {
                    Camera.main.transform.GetChild(i).GetComponent<AudioSource>().Pause();
                }
            }
        }
        if (Camera.main.transform.Find("BGM") == null)
        {
            return;
        }
        if (isplay)
        {
            Camera.main.transform.Find("BGM").GetComponent<AudioSource>().Play();
        }
        else
        {
            Camera.main.transform.Find("BGM").GetComponent<AudioSource>().Pause();
        }

    }
    /// <summary>
    /// 回收bgm
    /// </summary>
    public void RecycleBGM()
    {
        if (Camera.main.transform.Find("BGM") == null)
        {
            return;
        }
        // Destroyed rather than pooled; the next PlayBGM builds a new one.
        GameObject.Destroy(Camera.main.transform.Find("BGM").gameObject
          );
    }


    //播放音效类型：2d，3d，配音默认为背景音效（如果该音效文件夹不存在，则默认播放通用音效）
    //配音的情况下非循环播放，背景音如果不在的情况下，则对背景音进行操作
    public void PlayAudio(ConstPara.AudioType type, Transform item, string audioname, bool isloop = false, float pitch = 1.0f)
    {
        PlaySound(type, item, audioname, isloop, pitch);
    }
    private List<AudioClip> PlayDubbings = new List<AudioClip>();
    public bool isdub = true;//字幕显示
    /// <summary>
    /// Recycles the named child of item once the clip length has passed; an empty name or a
    /// destroyed parent skips recycling.
    /// </summary>
    IEnumerator AudioPlayFinished(float time, Transform item, string audioname)
    {
        yield return new WaitForSeconds(time);
        if (item != null && audioname != "") RecycleObj(item, audioname);
    }
    public void PitchChange(Transform item, float pitch= 1.0f)
    {
        AudioSource item1 = item.GetComponent<AudioSource>();
        if (item1 != null)
        {
            item1.pitch = pitch;
        }
    }
    public void PlaySound(ConstPara.AudioType type, Transform item, string audioname, bool isloop, float pitch )
    {
        // The object is pooled by type but named after the sound while playing, which is how
        // RecycleObj finds it under item.
        GameObject obj = GetObj(type.ToString());
        if (obj == null)
        {
            return;
        }
        obj.name = audioname;
        obj.GetComponent<AudioItem>().audioType = type;
        AudioSource soundTip = obj.GetComponent<AudioSource>();
        if (soundTip.isPlaying)
        {
            soundTip.Stop();
        }
        switch (type)
        {

            case ConstPara.AudioType.bgm:
                obj.transform.parent = item;
                soundTip.clip = GetSound(audioname);
                soundTip.loop = isloop;
                soundTip.playOnAwake = true;
                soundTip.spatialBlend = 0f;
                soundTip.pitch = pitch;
                break;
            case ConstPara.AudioType.effect_2D:
                obj.transform.parent = item;
                soundTip.clip = GetSound(audioname);
                soundTip.loop = isloop;
                soundTip.playOnAwake = true;
                soundTip.spatialBlend = 0f;
                soundTip.pitch = pitch;
                break;
            // Only the 3D case moves the source to the parent's position and uses full spatial
            // blend; bgm and effect_2D are configured identically.
            case ConstPara.AudioType.effect_3D:
                obj.transform.parent = item;
                obj.transform.position = item.position;
                soundTip.clip = GetSound(audioname);
                soundTip.loop = isloop;
                soundTip.playOnAwake = true;
                soundTip.spatialBlend = 1f;
                soundTip.pitch = pitch;
                break;

        }
        soundTip.Play();
        // Looping sounds are never auto-recycled; the caller must call RecycleObj with the same
        // parent and name.
        if (!isloop)
        {
            StartCoroutine(AudioPlayFinished(soundTip.clip.length, item, audioname));
        }
    }
    public void PlayDubbing(ConstPara.AudioType type, Transform item, string audioname, bool isloop = false, float pitch= 1.0f)
    {
        AudioClip sound = GetDubbing(audioname);
        if (sound != null)
        {
            // One voice source is shared, so a new dubbing cuts off the current one instead of
            // overlapping it.
            if (currentDugAudio == null)
            {
                currentDugAudio = GetObj(type.ToString());
                currentDugAudio.name = "dugClip";
                currentDugAudio.GetComponent<AudioItem>().audioType = type;
                currentDugAudio.transform.parent = Camera.main.transform;
            }
            AudioSource soundTip = currentDugAudio.GetComponent<AudioSource>();
            soundTip.loop = false;
            soundTip.playOnAwake = false;
            soundTip.spatialBlend = 0f;
            soundTip.pitch = pitch;
            soundTip.clip = sound;
            soundTip.Play();
        }
    }
    /// <summary>
    /// Position in PlayDubbings, shared across runs of DubbingPlayFinished and reset to 0 when the
    /// list ends.
    /// </summary>
    int DubbingIndex = 0;
    IEnumerator DubbingPlayFinished(AudioSource audiosource, float time, Transform item, string audioname)
    {
        yield return new WaitForSeconds(time);
        // Each call advances to the next clip and schedules itself for that clip's length, so the
        // list plays back to back.
        DubbingIndex++;
        if (DubbingIndex < PlayDubbings.Count)
        {
            audiosource.clip = PlayDubbings[DubbingIndex];
            audiosource.Play();
            StartCoroutine(DubbingPlayFinished(audiosource, PlayDubbings[DubbingIndex].length, item, audioname));
        }
        else
        {
            // The list is cleared only when there is an object to recycle; the index is reset
            // either way.
            if (item != null && audioname != "")
            {
                PlayDubbings.Clear();
                RecycleObj(item, audioname);
            }
            DubbingIndex = 0;
        }
    }

}
