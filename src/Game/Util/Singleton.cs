namespace Game.Util
{
    /// <summary>
    /// 普通类（非MonoBehaviour）单例：第一次取 Instance 时 new 出唯一实例。
    /// DataManager、ConfigerManager 继承它（DataManager.Instance 与 Singleton&lt;DataManager&gt;.Instance 是同一个对象），
    /// HotPatchManager 也经 Singleton&lt;HotPatchManager&gt;.Instance 取得。
    /// </summary>
    public class Singleton<T> where T : new()
    {
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
                return m_Instance;
            }
        }
    }
}
