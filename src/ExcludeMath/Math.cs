namespace ExcludeMath
{
    /// <summary>
    /// 屏蔽 System.Math：文件里写 using Math = ExcludeMath.Math; 后，Math 不再指向 System.Math（数学运算用 Mathf）。
    /// 这些文件都不调用 Math 的成员，故没有成员。
    /// </summary>
    public static class Math
    {
    }
}
