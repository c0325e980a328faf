using System;
using System.Collections.Generic;


//配置文档
[Serializable]
public class ZhenJiaBase
{
    /// <summary>
    /// psid and award_id are strings, not ints like the ids in PropBase.
    /// </summary>
    public int id;
    /// <summary>
    /// 描述
    /// </summary>
    public string name;
    
    /// <summary>
    /// 物品Id
    /// </summary>
    public string psid;
    
    /// <summary>
    /// 奖励
    /// </summary>
    public string award_id;
}

// ZhenJiaBase的配置文档
[Serializable]
public class ZhenJiaBases
{
    public List<ZhenJiaBase> simple_zjwk;
}
