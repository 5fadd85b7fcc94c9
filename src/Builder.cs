/// <summary>
/// 参数构建基类
/// </summary>
public abstract class Builder<T>
{
    /// <summary>
    /// Implementations return the finished object; MARPayParamsBuilder also writes its defaults
    /// back into its own fields.
    /// </summary>
    public abstract T builder();
}
