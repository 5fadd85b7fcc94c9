/// <summary>
/// RollerManager 写有 using static Timer;，却没有用到其中任何成员：这里只让这个类型存在，没有成员。
/// </summary>
public static class Timer
{
}
