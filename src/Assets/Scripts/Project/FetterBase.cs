/*
 * Declares the fetter record, whose comma-separated card_id string is parsed into a list of ints
 * the first time Cards_id is read. FetterBases holds the config list under simple_fetter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 羁绊相关的类
/// </summary>
[Serializable]
public class FetterBase
{
    public int id;
    public string name;
    public string des;
    public int buff_id;
    public int type;
    public int basics;
    public int ratio;
    public string card_id; // 英雄id

    public int fetter_lv;

    private List<int> cards_id = new List<int>(); //英雄列表

    //所有的英雄列表
    public List<int> Cards_id
    {
        get
        {
            // Parses only while the cached list is empty. For example, card_id "3,7" yields [3, 7]
            // on the first read, and later reads return that same list.
            if (cards_id.Count <= 0)
            {
                SetCardsIdList();
            }

            return cards_id;
        }
    }

    private void SetCardsIdList()
    {
        string[] ids = this.card_id.Split(',');
        foreach (string id in ids)
        {
            // int.Parse throws on any entry that is not a whole number, including spaces around a
            // value.
            cards_id.Add(int.Parse(id));
        }
    }
}
[Serializable]
public class FetterBases
{
    public List<FetterBase> simple_fetter;
}
