using System;

/// <summary>
/// Endless-mode progress; all fields start at zero or false.
/// </summary>
[Serializable]
public class EndlessBase
{
    /// <summary>
    /// 当前关卡等级
    /// </summary>
    public int level;

    /// <summary>
    /// 历史最高关卡等级
    /// </summary>
    public int pastMaxLevel;

    /// <summary>
    /// 是否是第一次进关卡
    /// </summary>
    public bool isNotFirst;

    public bool isFail;

}
