/*
 * Declares a tip record with right and left strings per id, and TipBases, which holds the list
 * under simple_tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//TipBase的配置文档
[Serializable]
public class TipBase
{
    public int id;
    public string right;
    public string left;
}

// TipBases的配置文档
[Serializable]
public class TipBases
{
    public List<TipBase> simple_tip;
}
