/*
 * Declares the AwardMgr singleton, the serializable award record and AwardBases, which holds the
 * config list under simple_award.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AwardMgr : SimpleSingle<AwardMgr>
{
    public static void SendAward()
    {
        
    }

}
[Serializable]
public class AwardBase
{
    /// <summary>
    /// id
    /// </summary>
    public int id;
    /// <summary>
    /// 名字
    /// </summary>
    public string name;
    /// <summary>
    /// 触发条件
    /// </summary>
    public string des;
    /// <summary>
    /// 奖励value
    /// </summary>
    public int value;
    /// <summary>
    /// 物品Id
    /// </summary>
    public int prop_id;

    /// <summary>
    /// 奖励几率
    /// </summary>
    public int odds;
    
    /// <summary>
    /// Copies all six fields from another award record.
    /// </summary>
    public AwardBase( AwardBase award)
    {
        id = award.id;
        name = award.name;
        des = award.des;
        value = award.value;
        prop_id = award.prop_id;
        odds = award.odds;
    }

    public AwardBase()
    {
    }

    /// <summary>
    /// Builds an award from only a prop id and an amount. id, name, des and odds keep their
    /// defaults of 0 or null.
    /// </summary>
    public AwardBase(int prop_id , int value)
    {
        this.value = value;
        this.prop_id = prop_id;
    }
}

//AwardBase的配置文档
[Serializable]
public class AwardBases
{
    public List<AwardBase> simple_award;
}
