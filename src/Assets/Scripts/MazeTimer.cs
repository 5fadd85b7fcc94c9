/*
 * Counts down a duration that advances only through calls to passTime. initTimer stores the
 * duration, callbacks and loop flag, and startTimer zeroes the elapsed time and starts the count.
 * Each passTime call reports the remaining time, then fires onTimeUp once for each whole duration
 * that has passed.
 */
using System;

/// <summary>
/// 计时器（由 TimerManager 取得和推进）：initTimer 设定时长与回调，startTimer 开始计时。
/// 到时调用 onTimeUp；循环的计时器每到一次时长调用一次（MainManager 的游玩时间每秒一次），不循环的到时即停。
/// </summary>
public class MazeTimer
{
    private float time;          //时长（秒）
    private float passedTime;    //本轮已过时间
    private bool isLoop;
    private bool isRunning;

    private Action onTimeUp;        //到时
    private Action<float> onUpdate; //每次推进，参数为本轮剩余时间
    private Action onStart;         //开始计时
    private Action onStop;          //计时中被停下（归还）

    public void initTimer(float time, Action onTimeUp, Action<float> onUpdate, Action onStart, bool isLoop, Action onStop)
    {
        this.time = time;
        this.onTimeUp = onTimeUp;
        this.onUpdate = onUpdate;
        this.onStart = onStart;
        this.isLoop = isLoop;
        this.onStop = onStop;
        passedTime = 0;
        isRunning = false;
    }

    public void startTimer()
    {
        passedTime = 0;
        isRunning = true;
        if (onStart != null)
        {
            onStart();
        }
    }

    internal void passTime(float deltaTime)
    {
        if (!isRunning)
        {
            return;
        }
        passedTime += deltaTime;
        if (onUpdate != null)
        {
            // Remaining time is clamped at zero, so a step that overshoots reports 0 instead of a
            // negative value.
            onUpdate(Math.Max(0f, time - passedTime));
        }
        // This loops so that one large step can fire several times. With time 1, looping and a 2.5
        // s step, onTimeUp runs twice and 0.5 s carries into the next round.
        while (isRunning && passedTime >= time)
        {
            // A zero duration is never treated as looping, because subtracting 0 would never leave
            // the loop. It fires once and stops.
            if (isLoop && time > 0)
            {
                passedTime -= time;
            }
            else
            {
                isRunning = false;
            }
            if (onTimeUp != null)
            {
                onTimeUp();
            }
        }
    }

    internal void stopTimer()
    {
        // onStop fires only when a running timer is interrupted, not after a one-shot timer has
        // already finished.
        if (isRunning)
        {
            isRunning = false;
            if (onStop != null)
            {
                onStop();
            }
        }
    }

    internal void clear()
    {
        initTimer(0, null, null, null, false, null);
    }
}
