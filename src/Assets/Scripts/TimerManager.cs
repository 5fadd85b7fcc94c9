/*
 * Pools MazeTimer objects. Timers that have been handed out sit in a list that passTime advances,
 * while returned ones are stopped, cleared and stacked for reuse.
 */
using System.Collections.Generic;

/// <summary>
/// 计时器管理：getTimer 从池里取一个计时器，passTime 推进所有取出的计时器（MainManager.Update 每帧传入 Time.deltaTime），
/// returnTimer 停掉并放回池里。
/// </summary>
public class TimerManager
{
    private List<MazeTimer> usingTimers = new List<MazeTimer>();
    private Stack<MazeTimer> freeTimers = new Stack<MazeTimer>();

    public MazeTimer getTimer()
    {
        MazeTimer timer = freeTimers.Count > 0 ? freeTimers.Pop() : new MazeTimer();
        usingTimers.Add(timer);
        return timer;
    }

    public void passTime(float deltaTime)
    {
        //回调里可能归还计时器，按副本遍历
        foreach (MazeTimer timer in usingTimers.ToArray())
        {
            // Skips any timer that another timer's callback returned earlier in the same pass.
            if (usingTimers.Contains(timer))
            {
                timer.passTime(deltaTime);
            }
        }
    }

    public void returnTimer(MazeTimer timer)
    {
        // Remove fails for unknown or already returned timers, so returning a timer twice cannot
        // push it onto the stack twice.
        if (timer == null || !usingTimers.Remove(timer))
        {
            return;
        }
        timer.stopTimer();
        timer.clear();
        freeTimers.Push(timer);
    }
}
