/*
 * Forwards any message to Debug.Log at the normal log level.
 */
using UnityEngine;

namespace Game.Util
{
    /// <summary>
    /// 日志输出（广告等模块的流程日志）
    /// </summary>
    public static class LogUtils
    {
        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
