/*
 * A knob that steps the TV through channels. Each accepted turn raises Channel and tweens the knob
 * 30 degrees over one second. When the tween ends, the looping clip restarts and the channel
 * number flashes. Reaching channel 9 hands off to TVManager.SndPan and disables the knob's
 * collider. If the small game is already finished, the collider is disabled at Start instead.
 */
using DG.Tweening;
using Game.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TVControlSwitch : MonoBehaviour
{
    /// <summary>
    /// Cleared while a turn tween runs, so clicks during that second are ignored and Channel cannot
    /// jump ahead of the knob's angle.
    /// </summary>
    private bool isplay = true;
    private int Channel;
    // Start is called before the first frame update
    void Start()
    {
        if (Singleton<DataManager>.Instance.player.finishedSmallGame.Contains(((int)TVManager.instance().firstPersonScene.sgid).ToString()))
        {
            transform.GetComponent<BoxCollider2D>().enabled = false;
        }
        else
        {
            Channel = 1;
            // Channel 1 starts at 60 degrees, so eight turns of 30 reach -180 at channel 9. That
            // is the same angle GameSkip sets.
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 60));
            IsSndPan();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ControlSwitchRotate()
    {
        if (isplay)
        {
            Channel++;
            float Value = transform.localRotation.eulerAngles.z - 30;

            AudioManager.instance().PlayAudio(ConstPara.AudioType.effect_2D, transform, "trunButton", false, 1);
            isplay = false;
            DOTween.To(() => transform.localRotation, r => transform.localRotation = r, new Vector3(0, 0, Value), 1).onComplete = () =>
            {
                IsSndPan();
                isplay = true;
            };
        }
    }
    private void IsSndPan()
    {
        TVManager.instance().videoPlayer.clip = MainManager.instance().clips[0];
        TVManager.instance().videoPlayer.isLooping = true;
        TVManager.instance().videoPlayer.Play();

        TVManager.instance().Channeltext.gameObject.SetActive(true);
        TVManager.instance().Channeltext.text = Channel.ToString();
        StartCoroutine(ChannelEnd(2));

        if (Channel == 9)
        {
            TVManager.instance().SndPan();
            transform.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    private IEnumerator ChannelEnd(float time)
    {
        yield return new WaitForSeconds(time);
        TVManager.instance().Channeltext.gameObject.SetActive(false);
    }
}
