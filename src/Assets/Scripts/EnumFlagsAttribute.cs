using System;

/// <summary>
/// 标记按位组合的枚举字段（[EnumFlags]，如 LianXianGrid.passDir 的联通方向），编辑器里以多选掩码显示；运行时没有行为。
/// （Unity 里它继承 UnityEngine.PropertyAttribute，本工程的 Unity 替身没有该类，故直接继承 Attribute。）
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagsAttribute : Attribute
{
}
