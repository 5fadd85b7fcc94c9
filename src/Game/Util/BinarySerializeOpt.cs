/*
 * Loads one protobuf-net object of type T from a file, mapping "Assets/" paths onto
 * Application.dataPath. A missing file or a failed parse is logged and gives null, so callers must
 * check the result.
 */
using System;
using System.IO;
using UnityEngine;

namespace Game.Util
{
    /// <summary>
    /// 二进制配置表读取（ConfigerManager.LoadData 用）。
    /// path 是工程里的资源路径，如 CFG.TABLE_MONSTER = "Assets/GameData/Data/Binary/MonsterData.bytes"：
    /// "Assets/" 开头的按 Application.dataPath（Assets 目录）定位，其他路径原样当文件路径。
    /// 文件内容是 protobuf-net 序列化的表对象（MonsterBase/KingBase 带 ProtoContract）。读不到或解析失败时报错并返回 null。
    /// </summary>
    public static class BinarySerializeOpt
    {
        public static T BinaryDeserilize<T>(string path) where T : class
        {
            // Substring removes only "Assets" and keeps the slash: "Assets/GameData/x.bytes"
            // becomes dataPath + "/GameData/x.bytes".
            string filePath = path.StartsWith("Assets/") ? Application.dataPath + path.Substring("Assets".Length) : path;
            if (!File.Exists(filePath))
            {
                Debug.LogError("cant load binary file: " + path);
                return null;
            }
            try
            {
                // The using block closes the file even when Deserialize throws.
                using (FileStream stream = File.OpenRead(filePath))
                {
                    return ProtoBuf.Serializer.Deserialize<T>(stream);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("BinaryDeserilize failed: " + path + "\n" + e);
                return null;
            }
        }
    }
}
