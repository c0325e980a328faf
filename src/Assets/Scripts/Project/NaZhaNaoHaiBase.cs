using System;
using System.Collections.Generic;

/// <summary>
/// 哪吒闹海配置文档
/// </summary>
[Serializable]
public class NaZhaNaoHaiBase
{
    /// <summary>
    /// 编号
    /// </summary>
    public int id;
    
    /// <summary>
    /// 虾将数量
    /// </summary>
    public int xia_count;
    /// <summary>
    /// 蟹将数量
    /// </summary>
    public int xie_count;

    /// <summary>
    /// 虾将血量
    /// </summary>
    public int xia_hp;
    /// <summary>
    /// 虾将攻击力
    /// </summary>
    public int xia_att;
    /// <summary>
    /// 虾将攻击速度
    /// </summary>
    public int xia_speed;
    /// <summary>
    /// 虾将攻击速度间隔
    /// </summary>
    public int xia_hitspeed;
    /// <summary>
    /// 虾将图标
    /// </summary>
    public string xia_icon;
    
    /// <summary>
    /// 蟹将血量
    /// </summary>
    public int xie_hp;
    /// <summary>
    /// 蟹将攻击力
    /// </summary>
    public int xie_att;
    /// <summary>
    /// 蟹将攻击速度
    /// </summary>
    public int xie_speed;
    /// <summary>
    /// 蟹将攻击速度间隔
    /// </summary>
    public int xie_hitspeed;
    /// <summary>
    /// 蟹将图标
    /// </summary>
    public string xie_icon;
    
    /// <summary>
    /// boss 血量
    /// </summary>
    public int boss_hp;
    /// <summary>
    /// boss 攻击力
    /// </summary>
    public int boss_att;
    /// <summary>
    /// boss 攻击速度
    /// </summary>
    public int boss_speed;
    /// <summary>
    /// boss 攻击速度间隔
    /// </summary>
    public int boss_hitspeed;
    /// <summary>
    /// boss 图标
    /// </summary>
    public string boss_icon;

    /// <summary>
    /// 金钱奖励
    /// </summary>
    public int money;
    /// <summary>
    /// 金钱奖励出现时间
    /// </summary>
    public int money_appear_time;
    /// <summary>
    /// 金钱奖励后下次时间
    /// </summary>
    public int money_interval_time;
    
    /// <summary>
    /// 钻石奖励
    /// </summary>
    public int jewel;
    /// <summary>
    /// 钻石奖励出现时间
    /// </summary>
    public int jewel_appear_time;
    /// <summary>
    /// 钻石奖励之后下个出现间隔
    /// </summary>
    public int jewel_interval_time;
    
    /// <summary>
    /// 转盘奖励
    /// </summary>
    public int wheel;
    /// <summary>
    /// 转盘奖励出现时间
    /// </summary>
    public int wheel_appear_time;
    /// <summary>
    /// 转盘奖励之后下个出现间隔
    /// </summary>
    public int wheel_interval_time;

    /// <summary>
    /// 英雄血量
    /// </summary>
    public int player_hp;
    /// <summary>
    /// 英雄血量出现时间
    /// </summary>
    public int player_hp_appear_time;
    /// <summary>
    /// 英雄血量之后下个出现间隔
    /// </summary>
    public int player_hp_interval_time;
    /// <summary>
    /// 英雄攻击
    /// </summary>
    public int player_att;
    /// <summary>
    /// 英雄攻击出现时间
    /// </summary>
    public int player_att_appear_time;
    /// <summary>
    /// 英雄攻击之后下个出现间隔
    /// </summary>
    public int player_att_interval_time;

    /// <summary>
    /// 小怪出现间隔
    /// </summary>
    public int monster_appear_time;


}

/// <summary>
/// Wrapper for the NaZhaNaoHaiBase table. The xia and xie groups share one layout: count, hp, att,
/// speed, hitspeed and icon. The boss group has the same stats but no count. Each reward or boost
/// has an amount, an appear time and an interval time. The times are plain ints with no unit fixed
/// here, so the readers and the data must agree on one.
/// </summary>
[Serializable]
public class NaZhaNaoHaiBases
{
    /// <summary>
    /// Serialized by field name: renaming simple_nznh or any NaZhaNaoHaiBase field stops it
    /// matching stored data.
    /// </summary>
    public List<NaZhaNaoHaiBase> simple_nznh;
}
