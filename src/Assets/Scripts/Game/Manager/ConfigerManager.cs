/*
 * Caches config tables by asset path: FindData returns a cached table or calls LoadData, which
 * deserializes the binary file, runs Init and stores the result.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Util;

/// <summary>
/// 配置管理器
/// </summary>
public class ConfigerManager : Singleton<ConfigerManager>
{
    /// <summary>
    /// 加载AB包中的TXT成二进制配置表
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public  T LoadData<T>(string path) where T : ExcelBase
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        // Already-loaded paths are not read again; the cached entry is returned, and as T gives
        // null if its type differs.
        if (m_AllExcelData.ContainsKey(path))
        {
            Debug.LogError("重复加载相同配置文件" + path);
            return m_AllExcelData[path] as T;
        }

        T t = BinarySerializeOpt.BinaryDeserilize<T>(path);
        if (t != null)
        {
            t.Init();
        }
        // Null results are cached too, so later FindData calls for this path return null without
        // retrying.
        m_AllExcelData.Add(path, t);
        return t;
    }


    public T FindData<T>(string path) where T : ExcelBase
    {
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
            
        ExcelBase excelBase = null;
        if (m_AllExcelData.TryGetValue(path, out excelBase))
        {
            return excelBase as T;
        }
            
        excelBase = LoadData<T>(path);
        return excelBase as T;
    }

    protected Dictionary<string, ExcelBase> m_AllExcelData = new Dictionary<string, ExcelBase>();


}

public class CFG
{
    /// <summary>
    /// Asset paths used as cache keys by FindData and LoadData.
    /// </summary>
    public const string TABLE_MONSTER = "Assets/GameData/Data/Binary/MonsterData.bytes";
    public const string TABLE_BUFF = "Assets/GameData/Data/Binary/BuffData.bytes";
}
