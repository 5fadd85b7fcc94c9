namespace GarlaDex
{
    /// <summary>
    /// 客户端事件监听者，通过 EventManager.RegisterClientEventListener 注册
    /// </summary>
    public interface IClientEventListener
    {
        void OnClientEventHandler(ClientEventType type, params object[] param);
    }
}
