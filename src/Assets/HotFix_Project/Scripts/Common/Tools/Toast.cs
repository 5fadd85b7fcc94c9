/*
 * Shows a message on screen by activating a panel and writing the text into its Text component.
 */
using System;
using UnityEngine;
using Battlehub.Dispatcher;
using UnityEngine.UI;

/// <summary>
/// 用于展示屏幕消息
/// </summary>
public class ToastMgr : SingletonMonoBehaviour<ToastMgr>
{
    [SerializeField]
    private Text toastText;
    [SerializeField]
    private GameObject panel;


  
    private Action<bool> callBackSponsor;
    /// <summary>
    /// 打开信息
    /// </summary>
    /// <param name="mess"></param>
    public void Show(string mess, Action callBack = null)
    {
        // The panel and text changes are queued through the dispatcher, so they run later rather
        // than inside this call.
        Dispatcher.Current.BeginInvoke(() =>
        {
            panel.SetActive(true);
            toastText.text = mess;
        });
    }
}
