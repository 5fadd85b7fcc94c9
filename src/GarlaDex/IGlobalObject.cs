namespace GarlaDex
{
    /// <summary>
    /// 全局对象接口，GlobalObjectManager.Release 时释放
    /// </summary>
    public interface IGlobalObject
    {
        /// <summary>
        /// Implementations free everything they hold in this one call.
        /// </summary>
        void Release();
    }
}
