/*
 * Declares the formation record, with fifteen numbered position slots plus boss and myself fields.
 * TacticalBases holds the config list under simple_tactical.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 编队信息
/// </summary>
[Serializable]
public class TacticalBase
{
    public int id;
    public int pos1;
    public int pos2;
    public int pos3;
    public int pos4;
    public int pos5;
    public int pos6;
    public int pos7;
    public int pos8;
    public int pos9;
    public int pos10;
    public int pos11;
    public int pos12;
    public int pos13;
    public int pos14;
    public int pos15;
    
    // 英雄
    public int boss;
    // 敌方单数 100怪物
    public int myself;
}

// TacticalBase的配置文档
[Serializable]
public class TacticalBases
{
    public List<TacticalBase> simple_tactical;
}
