/*
 * Event kinds handed with an object[] payload to IClientEventListener.OnClientEventHandler; member
 * order fixes the int values, so inserting one renumbers all later members.
 */
namespace GarlaDex
{
    /// <summary>
    /// EventManager 派发的客户端事件：默认接口(GarlaDexInterfaceDefault)打开/隐藏的 UiCanvas_* 广告面板、设置面板、分页面板、视频勾选
    /// </summary>
    public enum ClientEventType
    {
        OpenBanner,
        HiddenBanner,
        OpenBigNative,
        HidenBigNative,
        OpenIcon,
        HiddenIcon,
        OpenInters,
        OpenRewardVideo,
        ShowNativeLucency,
        HideNativeLucency,
        OpenSettingPanel,
        ShowPagePanel,
        SelectVideo,
        SelectNoVideo,
    }
}
