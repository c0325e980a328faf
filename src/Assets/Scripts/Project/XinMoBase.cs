/*
 * Declares the XinMoBase record, an id paired with an award_id string. XinMoBases holds the list
 * under simple_xinmo_award.
 */
using System;
using System.Collections.Generic;

//配置文档
[Serializable]
public class XinMoBase
{
    public int id;
    /// <summary>
    /// 奖励描述
    /// </summary>
    public string award_id;
}

// XinMoBase的配置文档
[Serializable]
public class XinMoBases
{
    public List<XinMoBase> simple_xinmo_award;
}
