/*
 * Holds one side's hp and card list during a fight. Start picks the card parent and slot
 * transforms for the player or enemy side, choosing the dungeon or normal manager from
 * ReadDate.windowType. AddCard relies on Start having run first, and places the nth card at the
 * nth slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class Player : MonoBehaviour
{
    public bool isEnemy;
    public List<Monster> monsters;

    private Transform trfF;

    private int hp;
    public bool isDeath;
    public List<Transform> trfs;
    /// <summary>
    /// Hp is clamped at 0 and sets isDeath. For example, hp 5 minus 8 gives 0 and marks the player
    /// dead, while a later heal above 0 clears isDeath again.
    /// </summary>
    public int Hp { get => hp; set 
        { 
            hp =value;
            hp = hp <= 0 ? 0:hp;
            isDeath = hp <= 0;
            UpdateHp();
        } }

    GameObject cardGO;


    // Start is called before the first frame update
    void Start()
    {

        if (!isEnemy)
        {
            trfF = GameObject.Find("Canvas/Pos/MyCard").transform;
            if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
            {
                trfs = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().selfTrfs;
            }
            else
            {
                trfs = GameObject.Find("GameManager").GetComponent<GameManager>().selfTrfs;
            }
        }
        else
        {
            trfF = GameObject.Find("Canvas/Pos/EnemyCard").transform;
            if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
            {
                trfs = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().enemyTrfs;
            }
            else
            {
                trfs = GameObject.Find("GameManager").GetComponent<GameManager>().enemyTrfs;
            }
        }


        cardGO = Resources.Load<GameObject>("Prefabs/Card_Monster");
    }


    public void DeductBlood(int damage)
    {
        Hp -= damage;
    }

    public void RecoverBlood(int value)
    {
        Hp += value;
    }

    void UpdateHp()
    {
        transform.Find("Hp/Text").GetComponent<Text>().text = Hp.ToString ();
    }

    public void AddCard(CardBase cardBase)
    {
        if(monsters ==null)
        {
            monsters = new List<Monster>();
        }

        // The slot index is the current card count, so adding more cards than trfs has slots
        // throws an out-of-range exception.
        GameObject card = Instantiate(cardGO, trfs[monsters.Count].position, Quaternion.identity, trfF);

        // A card with id 0 still takes a slot but stays hidden.
        if(cardBase.id ==0)
        {
            card.SetActive(false);
        }
        else
        {
            card.SetActive(true);
        }
        card.AddComponent<Monster>();
        card.GetComponent<Monster>().cardgo = card;
        card.GetComponent<Monster>().CardBase = cardBase;
        card.GetComponent<Monster>().player = this;
        card.GetComponent<Monster>().localTrf = trfs[monsters.Count];
        monsters.Add(card.GetComponent<Monster>());
    }

    /// <summary>
    /// Only hides the card; it stays in monsters, so later AddCard slot positions are not shifted.
    /// </summary>
    public void RemoveCard(Monster monster)
    {
        if(monsters.Contains(monster))
        {
            monster.cardgo.SetActive(false);
        }
        else
        {
            print("角色没有该卡牌，无法移除");
        }
    }







}
