using System;
using System.Collections.Generic;
using UnityEngine;

//配置文档
[Serializable]
public class WeaponBases
{
    /// <summary>
    /// UnLockWeapon indexes this list by id - 1, so entries must stay ordered by id starting at 1.
    /// </summary>
    public List<WeaponBase> simple_weapon;
}

/// <summary>
/// 装备类
/// </summary>
[Serializable]
public class WeaponBase
{
    /// <summary>
    /// 道具Id
    /// </summary>
    public int id;

    /// <summary>
    /// 道具的名字
    /// </summary>

    public string name;

    public string des;

    public int level;

    /// <summary>
    /// 装备图片
    /// </summary>
    public string icon;

    /// <summary>
    /// 数值
    /// </summary>
    public int cal_val;

    /// <summary>
    /// 数值比例
    /// </summary>
    public int cal_value_ratio;

    /// <summary>
    /// 是否可以叠加
    /// </summary>
    public bool can_repeat;

    /// <summary>
    /// 是否有持续时间
    /// </summary>
    public bool has_continued_time;

    /// <summary>
    /// buff Id
    /// </summary>
    public int buff_id;

    /// <summary>
    /// 持续时间
    /// </summary>
    public int continued_time;

    /// <summary>
    /// 对方buff描述
    /// </summary>
    public int target_buff_id;

    /// <summary>
    /// 持续时间
    /// </summary>
    public int target_continued_time;

    /// <summary>
    /// 是否激活
    /// </summary>
    public bool isActive;

    /// <summary>
    /// 道具列表
    /// </summary>
    public string prop_ids;

    /// <summary>
    /// CD时间
    /// </summary>
    public int cd_time;

    /// <summary>
    /// 装备的id
    /// </summary>
    public int card_id;

    /// <summary>
    /// 可以穿戴装备的角色 多个逗号‘，’ 分割
    /// </summary>
    public string isUseRole;

    /// <summary>
    /// MainManager.GetPlayerData overwrites buff_ids from config on every main-scene start.
    /// SetCardWeapon binds a weapon to the owned card whose id equals card_id.
    /// </summary>
    public string buff_ids;
    public int type;
    public string value;
    public int remouldhp;
    public int remouldatt;
    public int timer;
    public int jewel;

    /// <summary>
    /// Copies the config fields listed here. All of them are values or strings, so later edits to
    /// the copy leave the source alone. Callers set isActive afterwards.
    /// </summary>
    public WeaponBase(WeaponBase weaponBase)
    {
        this.id = weaponBase.id;
        this.name = weaponBase.name;
        this.icon = weaponBase.icon;
        this.cal_val = weaponBase.cal_val;
        this.cal_value_ratio = weaponBase.cal_value_ratio;
        this.can_repeat = weaponBase.can_repeat;
        this.has_continued_time = weaponBase.has_continued_time;
        this.buff_id = weaponBase.buff_id;
        this.target_buff_id = weaponBase.target_buff_id;
        this.isActive = weaponBase.isActive;
        this.prop_ids = weaponBase.prop_ids;
        this.cd_time = weaponBase.cd_time;
        this.level = weaponBase.level;
        this.isUseRole = weaponBase.isUseRole;
        this.des = weaponBase.des;
        this.continued_time = weaponBase.continued_time;
        this.target_continued_time = weaponBase.target_continued_time;
        this.card_id = weaponBase.card_id;
        this.buff_ids = weaponBase.buff_ids;
        this.type = weaponBase.type;
        this.value = weaponBase.value;
        this.remouldhp = weaponBase.remouldhp;
        this.remouldatt = weaponBase.remouldatt;
        this.timer = weaponBase.timer;
        this.jewel = weaponBase.jewel;

    }

    public WeaponBase()
    {
        
    }
}
