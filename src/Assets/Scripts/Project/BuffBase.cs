/*
 * Declares the serializable buff record, with type, source, stacking flag and value fields.
 * BuffBases holds the config list under simple_buff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BuffBase
{
    public int id; // id
    public string name; // 名字
    public BuffType type; // Buff类型
    public FromType from_type; // 来源类型
    public int from_id; // 来源id
    public bool repeat; // 是否可叠加
    public bool calculate_value; // 是否需要计算值
    public int value; // 值
    public int valueIndexOf; // 可变化的值下标

    public BuffBase()
    {
    }

    /// <summary>
    /// Copies each field one by one. All fields are value types or strings, so the copy is
    /// independent of its source.
    /// </summary>
    public BuffBase(BuffBase buffBase)
    {
        id = buffBase.id;
        name = buffBase.name;
        type = buffBase.type;
        from_type = buffBase.from_type;
        from_id = buffBase.from_id;
        repeat = buffBase.repeat;
        calculate_value = buffBase.calculate_value;
        value = buffBase.value;
        valueIndexOf = buffBase.valueIndexOf;
    }
}

//BuffBase的配置文档
[Serializable]
public class BuffBases
{
    public List<BuffBase> simple_buff;
}
