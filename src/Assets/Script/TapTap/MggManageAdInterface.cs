namespace GarlaDex
{
    /// <summary>
    /// 小游戏广告管理接口：按广告类型(MggAdType)给出该类型的广告实现，没有则为 null
    /// </summary>
    public interface MggManageAdInterface
    {
        MggAdInterface MggAd(int type);
    }
}
