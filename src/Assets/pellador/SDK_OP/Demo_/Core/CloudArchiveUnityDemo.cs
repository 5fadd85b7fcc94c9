/*
 * Demo screen for the SDK's cloud archive. Awake initialises the archive service with a public
 * key, then binds three buttons to Get, Save and List. Each button handler fetches the current
 * CloudArchive and passes it to an overload. The overload builds a listener whose failure and
 * success events end in ToastAndLog. The nested listener classes adapt the SDK's callback base
 * classes to C# events.
 */
using System.Collections.Generic;
using System.Text;
using cn.m4399.operate;
using UnityEngine;
using UnityEngine.UI;

public class CloudArhiveUnityDemo : MonoBehaviour {
    private const string TAG = "【CloudArhiveUnityDemo】";

    /// <summary>
    /// PEM public key text handed to CloudArchive.Init.
    /// </summary>
    private static readonly string PUBLIC_KEY = @"
-----BEGIN PUBLIC KEY-----
YOUR_PUBLIC_KEY
-----END PUBLIC KEY-----
";

    private void Awake()
    {
        // Init runs before the buttons are bound, so initialisation has already been requested
        // when a handler can first fire.
        Init();
        // GameObject.Find only returns active objects with exactly these names; each one must also
        // carry a Button.
        GameObject.Find("BtnGet").GetComponent<Button>().onClick.AddListener(Get);
        GameObject.Find("BtnSave").GetComponent<Button>().onClick.AddListener(Save);
        GameObject.Find("BtnList").GetComponent<Button>().onClick.AddListener(List);
    }

    private void Init() {
        InitListenerImpl listener = new InitListenerImpl();
        listener.OnFailureEvent += (code, message) =>
        {
            ToastAndLog(string.Format("初始化故障:{0} {1}", code, message));
        };
        listener.OnSuccessEvent += () =>
        {
            ToastAndLog("初始化成功");
        };
        listener.OnUserChangedEvent += (previousUserCloudArchive, currentUserCloudArchive) =>
        {
            // Only whether each archive object is non-null is logged, not its contents.
            ToastAndLog(string.Format("登录用户改变:{0} {1}", previousUserCloudArchive != null, currentUserCloudArchive != null));
        };
        CloudArchive.Init(PUBLIC_KEY, listener);
    }

    private Archive TestArchive() {
        // Writes slot index 1, the same index Get reads, so a Save followed by a Get reads this
        // test archive back if the save succeeded.
        return Archive.Create(1, "测试标题1", "测试数据1");
    }

    private static string ArchiveToString(Archive archive) {
        return string.Format("index: {0}, title: {1}, updateTime: {2}, data: {3}", archive.Index, archive.Title, archive.UpdateTime, archive.Data);
    }

    /// <summary>
    /// Each archive becomes one line ending in a newline; an empty list yields an empty string.
    /// </summary>
    private static string ArchiveListToString(List<Archive> archiveList) {
        StringBuilder sb = new StringBuilder();
        foreach (var archive in archiveList) {
            sb.Append(ArchiveToString(archive));
            sb.Append("\n");
        }
        return sb.ToString();
    }

    /// <summary>
    /// The overload accepts any CloudArchive; the parameterless List passes the one returned by
    /// CloudArchive.GetCloudArchive.
    /// </summary>
    private void List(CloudArchive cloudArchive) {
        CloudArhiveUnityDemo.ListListenerImpl listener = new CloudArhiveUnityDemo.ListListenerImpl();
        listener.OnFailureEvent += (code, message) =>
        {
            ToastAndLog(string.Format("获取存档列表故障:{0} {1}", code, message));
        };
        listener.OnSuccessEvent += (archiveList) =>
        {
            ToastAndLog("存档列表:" + ArchiveListToString(archiveList));
        };
        cloudArchive.List(listener);
    }

    private void List() {
        List(CloudArchive.GetCloudArchive());
    }

    private void Save(CloudArchive cloudArchive, Archive archive) {
        CloudArhiveUnityDemo.SaveListenerImpl listener = new CloudArhiveUnityDemo.SaveListenerImpl();
        listener.OnFailureEvent += (code, message) =>
        {
            ToastAndLog(string.Format("保存存档故障:{0} {1}", code, message));
        };
        listener.OnSuccessEvent += () =>
        {
            ToastAndLog("保存存档成功");
        };
        cloudArchive.Save(archive, listener);
    }

    private void Save() {
        Save(CloudArchive.GetCloudArchive(), TestArchive());
    }

    private void Get(CloudArchive cloudArchive, int index) {
        CloudArhiveUnityDemo.GetListenerImpl listener = new CloudArhiveUnityDemo.GetListenerImpl();
        listener.OnFailureEvent += (code, message) =>
        {
            ToastAndLog(string.Format("读取存档故障:{0} {1}", code, message));
        };
        listener.OnSuccessEvent += (archive) =>
        {
            ToastAndLog("存档:" + ArchiveToString(archive));
        };
        cloudArchive.Get(index, listener);
    }

    private void Get() {
        Get(CloudArchive.GetCloudArchive(), 1);
    }

    private static void ToastAndLog(string s) {
        DemoCommons.ToastAndLog(TAG, s);
    }

    /// <summary>
    /// Adapts the SDK's InitListener to events. Each override checks for null because an event with
    /// no handlers is null and invoking it would throw.
    /// </summary>
    private class InitListenerImpl : CloudArchive.InitListener {

        public delegate void OnFailureDelegate(int code, string message);
        public event OnFailureDelegate OnFailureEvent;

        public delegate void OnSuccessDelegate();
        public event OnSuccessDelegate OnSuccessEvent;

        public delegate void OnUserChangedDelegate(CloudArchive previousUserCloudArchive, CloudArchive currentUserCloudArchive);
        public event OnUserChangedDelegate OnUserChangedEvent;

        protected override void OnFailure(int code, string message) {
            if (OnFailureEvent != null) {
                OnFailureEvent(code, message);
            }
        }

        protected override void OnSuccess() {
            if (OnSuccessEvent != null) {
                OnSuccessEvent();
            }
        }

        protected override void OnUserChanged(CloudArchive previousUserCloudArchive, CloudArchive currentUserCloudArchive) {
            if (OnUserChangedEvent != null) {
                OnUserChangedEvent(previousUserCloudArchive, currentUserCloudArchive);
            }
        }
    }

    /// <summary>
    /// Same adapter pattern for list results; the success event carries the archive list unchanged.
    /// </summary>
    private class ListListenerImpl : CloudArchive.ListListener {

        public delegate void OnFailureDelegate(int code, string message);
        public event OnFailureDelegate OnFailureEvent;

        public delegate void OnSuccessDelegate(List<Archive> archiveList);
        public event OnSuccessDelegate OnSuccessEvent;

        protected override void OnFailure(int code, string message) {
            if (OnFailureEvent != null) {
                OnFailureEvent(code, message);
            }
        }

        protected override void OnSuccess(List<Archive> archiveList) {
            if (OnSuccessEvent != null) {
                OnSuccessEvent(archiveList);
            }
        }
    }

    /// <summary>
    /// Same adapter pattern for reading one archive by index.
    /// </summary>
    private class GetListenerImpl : CloudArchive.GetListener {

        public delegate void OnFailureDelegate(int code, string message);
        public event OnFailureDelegate OnFailureEvent;

        public delegate void OnSuccessDelegate(Archive archive);
        public event OnSuccessDelegate OnSuccessEvent;

        protected override void OnFailure(int code, string message) {
            if (OnFailureEvent != null) {
                OnFailureEvent(code, message);
            }
        }

        protected override void OnSuccess(Archive archive) {
            if (OnSuccessEvent != null) {
                OnSuccessEvent(archive);
            }
        }
    }

    /// <summary>
    /// Same adapter pattern for save results; success carries no data.
    /// </summary>
    private class SaveListenerImpl : CloudArchive.SaveListener {

        public delegate void OnFailureDelegate(int code, string message);
        public event OnFailureDelegate OnFailureEvent;

        public delegate void OnSuccessDelegate();
        public event OnSuccessDelegate OnSuccessEvent;

        protected override void OnFailure(int code, string message) {
            if (OnFailureEvent != null) {
                OnFailureEvent(code, message);
            }
        }

        protected override void OnSuccess() {
            if (OnSuccessEvent != null) {
                OnSuccessEvent();
            }
        }
    }
}
