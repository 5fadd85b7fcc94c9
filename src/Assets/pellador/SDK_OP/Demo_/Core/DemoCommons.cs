/*
 * Shared demo helpers: ToastAndLog writes a tagged message to the Unity log and an Android toast,
 * and a quit listener exits only when the SDK says so.
 */
using cn.m4399.operate;
using UnityEngine;

public class DemoCommons {

    public static void ToastAndLog(string tag, string s) {
        var ss = tag + " " + s;
        Debug.Log(ss);
        UnityAndroid.Toast(ss);
    }

    public class OnQuitGameListenerImpl : OperateCenter.OnQuitGameListener {
        protected override void OnQuitGame(bool shouldQuit) {
            if (shouldQuit) {
                Application.Quit();
            }
        }
    }
}
