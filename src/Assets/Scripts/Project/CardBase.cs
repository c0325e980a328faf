/*
 * Declares the serializable card record, its CardBases list wrapper, and the CounterpartBase
 * config record with its wrapper. A card carries stats, cost, odds and a comma-separated prop_ids
 * string. Its equipped weapon and sort level live in private fields, which are reached through
 * SetWeaponBase/GetWeaponBase and SortLevel. Owned cards are built with the copy constructor from
 * a simple_card entry, as PlayerBase.UnLockCard and the intro loader do, not by adding the config
 * object itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CardBase
{
    public int id;
    public string name;
    public string des;
    public string evolve;
    public int level;
    public int attribute;
    public string cardbg;
    public string cardkuang;
    public string cardrole;
    public int hp;
    public int maxHP;
    public int attack;
    public int treat;

    public int remouldhp;
    public int remouldatt;

    public int useastrict;
    public string coding;
    public bool isActive;

    public bool isWeaponActive;
    /// <summary>
    /// Private, so other code sets it only through SetWeaponBase and reads it through
    /// GetWeaponBase.
    /// </summary>
    private WeaponBase weaponBase;

    private int sortLevel;

    public int odds;

    /// <summary>
    /// Comma-separated prop ids. PlayerBase.VerifyHaveProp checks the first three against amounts
    /// derived from level. IsHaveCardDebris looks only at the second, and needs at least three
    /// entries.
    /// </summary>
    public string prop_ids;

    /// <summary>
    /// 获得心魔几率
    /// </summary>
    public int xinmo_odds;
    
    
    #region 装备属性生效时
    /// <summary>
    /// Per-card stat values that are changed only through the Tone_ properties below. The copy
    /// constructor does not copy them, so a new copy starts with all of them at 0.
    /// </summary>
    private int tone_xixue_f0;
    private int tone_attack_f1;
    private int tone_hp_f2;
    private int tone_hp_f3;
    private int tone_attack_f4;
    private int tone_attack_f5;
    #endregion


    public List<BuffBase> buffBases;
    public int timer;
    // 卡牌消耗以及出售价格
    public int money;

    public int Level
    {
        get => level;
        set => level = value;
    }

    public int SortLevel
    {
        get => sortLevel;
        set => sortLevel = value;
    }


    public int Tone_hp_f2
    {
        get => tone_hp_f2;
        set => tone_hp_f2 = value;
    }

    public int Tone_attack_f1
    {
        get => tone_attack_f1;
        set => tone_attack_f1 = value;
    }

    public int Tone_attack_f5
    {
        get => tone_attack_f5;
        set => tone_attack_f5 = value;
    }

    public int Tone_attack_f4
    {
        get => tone_attack_f4;
        set => tone_attack_f4 = value;
    }

    public int Tone_xixue_f0
    {
        get => tone_xixue_f0;
        set => tone_xixue_f0 = value;
    }

    public int Tone_hp_f3
    {
        get => tone_hp_f3;
        set => tone_hp_f3 = value;
    }

    /// <summary>
    /// A non-null weapon sets isWeaponActive to true. Passing null clears the weapon but leaves
    /// isWeaponActive as it was.
    /// </summary>
    public void SetWeaponBase(WeaponBase weaponBase)
    {
        if (weaponBase != null)
        {
            this.isWeaponActive = true;
        }
        

        this.weaponBase = weaponBase;
    }


    private void RemoveBuff()
    {
        
    }
    
    public WeaponBase GetWeaponBase()
    {
        return weaponBase;
    }

    /// <summary>
    /// Copies the config and state fields. isActive and the tone_ fields keep their defaults, which
    /// is why PlayerBase.UnLockCard sets isActive after construction.
    /// </summary>
    public CardBase(CardBase cardBase)
    {
        id = cardBase.id;
        name = cardBase.name;
        des = cardBase.des;
        evolve = cardBase.evolve;
        level = cardBase.Level;
        attribute = cardBase.attribute;
        cardbg = cardBase.cardbg;
        cardkuang = cardBase.cardkuang;
        cardrole = cardBase.cardrole;
        hp = cardBase.hp;
        attack = cardBase.attack;
        treat = cardBase.treat;
        coding = cardBase.coding;
        isWeaponActive = cardBase.isWeaponActive;
        remouldatt = cardBase.remouldatt;
        remouldhp = cardBase.remouldhp;
        // The buff list is shared by reference. Adding or removing buffs on the copy also changes
        // the source's list.
        buffBases = cardBase.buffBases;
        maxHP = cardBase.maxHP;
        prop_ids = cardBase.prop_ids;
        timer = cardBase.timer;
        // Reads the other instance's private field, which C# allows inside the same type. The copy
        // and the source then hold the same weapon object.
        weaponBase = cardBase.weaponBase;
        money = cardBase.money;
        odds = cardBase.odds;
        useastrict = cardBase.useastrict;
        xinmo_odds = cardBase.xinmo_odds;
        sortLevel = cardBase.sortLevel;
    }

    public CardBase()
    {
    }
}

// CardBase的配置文档
[Serializable]
public class CardBases
{
    /// <summary>
    /// PlayerBase.UnLockCard reads entry id - 1, so the card with id n must sit at position n - 1.
    /// </summary>
    public List<CardBase> simple_card;
}
// 配置文档
[Serializable]
public class CounterpartBase
{
    public int id;
    /// <summary>
    /// 名字
    /// </summary>
    public string name;
    /// <summary>
    /// 图片
    /// </summary>
    public int image;
    /// <summary>
    /// 卡的解锁等级
    /// </summary>
    public int locklevel;
    /// <summary>
    /// 卡背景是否解锁
    /// </summary>
    public bool islocktv;
    /// <summary>
    /// 卡背景解锁等级
    /// </summary>
    public int locktvlevel;
    /// <summary>
    /// 每日获得的上限
    /// </summary>
    public int daycount;
    /// <summary>
    /// 总数量
    /// </summary>
    public int count;
}

// CounterpartBase的配置文档
[Serializable]
public class CounterpartBases
{
    public List<CounterpartBase> simple_counterpart;
}
