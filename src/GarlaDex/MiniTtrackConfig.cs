/*
 * Static holder for promotion tracking values. Tracking starts switched off, and the string fields
 * start empty or null until other code fills them.
 */
using UnityEngine;

namespace GarlaDex
{
public class MiniTtrackConfig
{
    //推广跳转后，url带推广参数，具体参考文档
    public static bool trackSwitch = false;
    public static string trackChannelId = "";

    public static string trackAppKey = "";

    public static string trackParams = null;

    public static string trackDeviceId = null;

    public static string trackOpenId = null;

    public static string deviceSource = null;


    //用于与追踪设备激活的token一致
    public static string trackToken = null;
}
}
