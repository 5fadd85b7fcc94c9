/*
 * Wraps one value of any type and broadcasts it through events on every set.
 */
using System;

/// <summary>
/// 可监听的数值（货币、木鱼CD、虚拟游戏时间、摄魂灯油量）。
/// setValue 每次都通知 update(新值)（即使数值没变，TimeTrackManager 用它刷新）；
/// 第二个参数为 true 时（游戏里得失货币）另外通知 updateWithLast(新值, 旧值)，供 Canvas_Main 弹出增减提示。
/// </summary>
public class BaseAttribute<T>
{
    private T value;

    public event Action<T> update;
    public event Action<T, T> updateWithLast;

    public BaseAttribute(T value)
    {
        this.value = value;
    }

    public T getValue()
    {
        return value;
    }

    public void setValue(T newValue, bool isShowChange = false)
    {
        // The old value is kept before it is overwritten so that updateWithLast receives both. For
        // example, setting 30 after 50 lets a listener show -20.
        T lastValue = value;
        value = newValue;
        if (update != null)
        {
            update(value);
        }
        if (isShowChange && updateWithLast != null)
        {
            updateWithLast(value, lastValue);
        }
    }
}
