using System;
using System.Collections.Generic;
using UnityEngine;

// TastBae的配置文档
// 废弃
[Serializable]
public class TastBase
{
    public int id;
    public string name;
    /// <summary>
    /// 描述
    /// </summary>
    public string des;
    /// <summary>
    /// 事件类型
    /// </summary>
    public EventType eventType;
    /// <summary>
    /// 数值 -1 自动获取
    /// </summary>
    public int value;
}

// TastBase的配置文档
[Serializable]
public class TastBases
{
    /// <summary>
    /// This field name must match the key in the config data it is read from.
    /// </summary>
    public List<TastBase> simple_tastbase;
}
