/*
 * Checks for a HotUpdate folder under persistentDataPath and, if it is there, logs how many files
 * it holds across all subfolders. It reads none of them.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 热更新文件管理(Singleton&lt;HotPatchManager&gt;.Instance)：启动时(Loading.Awake)查看已下载到本地
/// persistentDataPath/HotUpdate 下的热更新文件
/// </summary>
public class HotPatchManager
{
    public void HotUpdateFilePreLoad()
    {
        string hotUpdatePath = Path.Combine(Application.persistentDataPath, "HotUpdate");
        if (!Directory.Exists(hotUpdatePath))
        {
            Debug.Log("没有热更新文件");
            return;
        }
        Debug.Log("预加载热更新文件" + Directory.GetFiles(hotUpdatePath, "*", SearchOption.AllDirectories).Length + "个");
    }
}
