using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 热更新文件管理(Singleton&lt;HotPatchManager&gt;.Instance)：启动时(Loading.Awake)把已下载到本地
/// persistentDataPath/HotUpdate 下的热更新文件预读进内存，按相对路径保存
/// </summary>
public class HotPatchManager
{
    private Dictionary<string, byte[]> hotUpdateFiles = new Dictionary<string, byte[]>();

    public void HotUpdateFilePreLoad()
    {
        hotUpdateFiles.Clear();
        string hotUpdatePath = Path.Combine(Application.persistentDataPath, "HotUpdate");
        if (!Directory.Exists(hotUpdatePath))
        {
            Debug.Log("没有热更新文件");
            return;
        }

        foreach (string file in Directory.GetFiles(hotUpdatePath, "*", SearchOption.AllDirectories))
        {
            string key = file.Substring(hotUpdatePath.Length + 1).Replace('\\', '/');
            hotUpdateFiles[key] = File.ReadAllBytes(file);
        }
        Debug.Log("预加载热更新文件" + hotUpdateFiles.Count + "个");
    }
}
