using System;
using UnityEngine;

/// <summary>
/// Only an id and a count; name, image and type are not stored here.
/// </summary>
[Serializable]
public class Prop
{
    /// <summary>
    /// 道具ID
    /// </summary>
    public int id;

    /// <summary>
    /// 道具数量
    /// </summary>
    public int count;
}
