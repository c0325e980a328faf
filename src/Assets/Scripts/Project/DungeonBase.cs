using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saodang flag defaults to true; the dialogue and first-entry flags default to false.
/// </summary>
[Serializable]
public class DungeonBase
{
    public int id;
    /// <summary>
    /// 关卡名字
    /// </summary>
    public string name;
    /// <summary>
    /// 关卡描述
    /// </summary>
    public string des;
    /// <summary>
    /// 关卡地图
    /// </summary>
    public string map;
    /// <summary>
    /// 难度
    /// </summary>
    public int starlevel;
    /// <summary>
    /// 编队信息
    /// </summary>
    public int tactical_id;
    /// <summary>
    /// 一次奖励列表
    /// </summary>
    public string award_id;
    /// <summary>
    /// 是否可以扫荡
    /// </summary>
    public bool isCanSaoDang = true;
    /// <summary>
    /// 我方对话ID
    /// </summary>
    public string f_dialogue_id ;
    public int f_award_id;
    /// <summary>
    /// 我防对话列表
    /// </summary>
    public string e_dialogue_id ;
    /// <summary>
    /// 第一次进关卡之前是否完成对话
    /// </summary>
    public bool iscomplete_dialogue = false;
    /// <summary>
    /// 是否是第一次点击触发
    /// </summary>
    public bool isNotFirst = false;
    public bool isNotContinue = false;
  
}

[Serializable]
public class DungeonBases
{
    /// <summary>
    /// award_id and the dialogue ids are strings, while f_award_id is an int.
    /// </summary>
    public List<DungeonBase> simple_dungeon;
}
