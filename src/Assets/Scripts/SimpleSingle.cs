/// <summary>
/// 简单单例，第一次使用时创建
/// </summary>
public class SimpleSingle<T> where T : new()
{
    /// <summary>
    /// There is one shared instance per T, created on the first read of Instance and returned on
    /// every later read.
    /// </summary>
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
