/*
 * Plays an ending video while muting the BGM child of the main camera. At the end it restores the
 * volume, advances the stage commands and hides itself half a second later. Handlers are attached
 * in OnEnable and removed in OnDisable, so re-enabling does not stack them, and a playback error
 * takes the same path as reaching the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class ProVersionEnding : MonoBehaviour
{
    public VideoPlayer player;

    Transform gameBgm;

    void OnEnable()
    {
        if(player != null)
        {
            // Releasing the render texture drops whatever frame was left in it before the video
            // draws again.
            player.targetTexture.Release();
            player.loopPointReached += PlayEnd;
            player.errorReceived += SceneItemVideo_errorReceived;
        }

        gameBgm = Camera.main.transform.Find("BGM");
        if(gameBgm != null)
        {
            gameBgm.GetComponent<AudioSource>().volume = 0;
        }
    }

    void OnDisable()
    {
        if(player != null)
        {
            player.loopPointReached -= PlayEnd;
            player.errorReceived -= SceneItemVideo_errorReceived;
        }
    }

    void Update()
    {

    }

    private void SceneItemVideo_errorReceived(VideoPlayer source, string message)
    {
        Debug.Log(message);
        PlayEnd(source);
    }

    void PlayEnd(VideoPlayer videoPlayer)
    {
        if(gameBgm != null)
        {
            gameBgm.GetComponent<AudioSource>().volume = 1;
        }
        playNext();
    }

    public void playNext()
    {
        StageManager.instance().PlayNextCmd();
        // The next command is issued first, and this object is deactivated only after half a
        // second.
        StartCoroutine(waitCloseSelf());
    }

    IEnumerator waitCloseSelf()
    {
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
    }
}
