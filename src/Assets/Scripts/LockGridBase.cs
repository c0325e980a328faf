/*
 * Holds one serializable unlock-grid record and its copy constructor. LockGridBases holds the
 * config list of these records under simple_lockgrid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LockGridBase
{
    public int id; // 解锁卡牌id
    public string name; // 名字
    public string des; // 描述
    public bool islock; // 是否该解锁
    public LockType expend_type; //消费类型
    public int expend_count; // 卡牌数量

    public LockGridBase()
    {
    }

    /// <summary>
    /// Copies each field one by one. Every field is an int, bool, enum or string, so the copy
    /// shares no mutable state with its source.
    /// </summary>
    public LockGridBase(LockGridBase lockGridBase)
    {
        id = lockGridBase.id;
        name = lockGridBase.name;
        des = lockGridBase.des;
        islock = lockGridBase.islock;
        expend_type = lockGridBase.expend_type;
        expend_count = lockGridBase.expend_count;
    }
}

//LockGridBase的配置文档
[Serializable]
public class LockGridBases
{
    public List<LockGridBase> simple_lockgrid;
}
