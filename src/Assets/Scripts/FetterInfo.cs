/*
 * Shows one fetter (a bonus tied to a set of card objects) and works out its level from the
 * player's owned cards. Each time the object is enabled, UpdateFetterLv matches the card objects
 * in CardMess against PlayerBase.Instance.cardBases and stores the level in the shared FetterBase.
 * It then rewrites the fetter text and asks each card object to refresh. CardMess must be filled
 * with objects that carry a CardInfo before the object is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FetterInfo : MonoBehaviour
{
    private FetterBase fetterBase=new FetterBase();

    private List<GameObject> cardMess=new List<GameObject>();

    public FetterBase FetterBase
    {
        get
        {
            return fetterBase;
        }
        set
        {
            fetterBase = value;
        }
    }

    public List<GameObject> CardMess
    {
        get
        {
            return cardMess;
        }
        set
        {
            cardMess = value;
        }
    }

    private void OnEnable()
    {
        UpdateFetterLv();
    }

    public void UpdateFetterBase()
    {
        // name and des hold integer language ids that are resolved through LanguageMgr, so each
        // must parse as an int.
        transform.Find("Image/Name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name))+":";
        // The bonus shown grows with the level: level 2 with a ratio of 5 gives "10", which fills
        // the {0} slot of the description.
        string _ratio = ((fetterBase.fetter_lv) * fetterBase.ratio).ToString();

        transform.Find("Image/Des").GetComponent<Text>().text = string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.des)), _ratio);
    }

    /// <summary>
    /// Counts every pair of an owned card and a card object with the same id, so an id owned twice
    /// counts twice.
    /// </summary>
    public int GetCardCount()
    {
        int _count = 0;
        foreach (var item in PlayerBase.Instance.cardBases)
        {
            foreach (var card in cardMess)
            {
                if (item.id == card.GetComponent<CardInfo>().CardBase.id)
                {
                    _count++;
                }
            }        
        }
        return _count;

    }

    public void UpdateFetterLv ()
    {
        int _level = 9999;
        List<CardBase> _cardBases = new List<CardBase>();

        foreach (var item in cardMess)
        {
            foreach (var cardBase in PlayerBase.Instance.cardBases)
            {
                if (cardBase.id == item.GetComponent<CardInfo>().CardBase.id)
                {
                    _cardBases.Add(cardBase);
                }
            }           
        }
        // The level is the lowest level among the owned cards only when every card object found a
        // match. For levels 3, 5 and 2 it is 2. If any card is not owned, the level is 1. With no
        // card objects, both counts are zero and the level stays 9999.
        if (cardMess.Count == _cardBases.Count)
        {
            foreach (var item in _cardBases)
            {
                if (_level > item.level)
                {
                    _level = item.level;
                }
            }
        }
        else
        {
            _level = 1;
        }

        fetterBase.fetter_lv = _level;

        UpdateFetterBase();
        foreach (var item in cardMess)
        {
            item.GetComponent<CardInfo>().UpdateCardMes();
        }
    }
         

}
