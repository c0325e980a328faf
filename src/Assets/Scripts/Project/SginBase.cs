using System;
using System.Collections.Generic;


//配置文档
[Serializable]
public class SginBase
{
    /// <summary>
    /// award is a single int here, while other tables keep award ids as strings.
    /// </summary>
    public int id;
    public string name;
    public string des;
    /// <summary>
    /// 奖励
    /// </summary>
    public int award;
    /// <summary>
    /// 是否刷新
    /// </summary>
    public bool isFinish;
    
    /// <summary>
    /// 天数
    /// </summary>
    public int day;
}

// SginBase的配置文档
[Serializable]
public class SginBases
{
    public List<SginBase> simple_sgin;
}
