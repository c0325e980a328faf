/*
 * Fills a card detail popup whenever a CardBase is assigned. It first resolves the card's weapon,
 * then writes the current and next-level stats, the combined attack and hp totals, the card art,
 * and either the weapon panel or, while PlayerBase.isAtXinMo is set, a fetter panel. The fetter
 * panel finds a fetter that lists the card, shows its member names coloured by lineup presence,
 * and derives a bonus from the members' lowest level. That bonus is kept in fetter_temp and
 * fetter_count for the click message. Pooled card copies showing computed stats are also laid over
 * lineup cards that share fetterBase_card_lineup, and they are hidden again when the popup is
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CardTips : MonoBehaviour
{
    CardBase cardBase;
    WeaponBase weaponBase;
    /// <summary>
    /// Pool of member-name labels under tips/Fetter/Others, reused by index across popups.
    /// </summary>
    private List<GameObject> fetter_names = new List<GameObject>();

    /// <summary>
    /// Fetter used to pick which other lineup cards get a stat overlay; it is never assigned in
    /// this class and must be set before a card is shown.
    /// </summary>
    public FetterBase fetterBase_card_lineup;
    public List<GameObject> cards_lineup;
    public List<GameObject> cards_lineup_unuse;

    /// <summary>
    /// Pool of overlay card copies; an inactive entry counts as free.
    /// </summary>
    List<GameObject> card_fetter_all;
    FuBenGameManager fuBenGameManager;
    /// <summary>
    /// Fetter shown last and the bonus computed for it; OnClickFetterMes reads both, and a null
    /// fetter_temp means no fetter.
    /// </summary>
    FetterBase fetter_temp;
    int fetter_count;
    /// <summary>
    /// Assigning a card drives the whole refresh: InitWeapon runs first so UpdateMes sees this
    /// card's weapon. A non-null GetWeaponBase() then replaces the table weapon. A null card only
    /// logs an error and leaves the popup unchanged.
    /// </summary>
    public CardBase CardBase
    {
        get { return cardBase; }
        set
        {
            cardBase = value;
            InitWeapon();
            if (cardBase != null)
            {
                if (cardBase.GetWeaponBase() != null)
                {
                    this.weaponBase = cardBase.GetWeaponBase();
                }
                UpdateMes();
            }
            else
            {
                Debug.LogError("卡牌属性错误");
            }
        }
    }

    void Awake()
    {
        // Makes the fetter title clickable so it shows the fetter description with the current
        // bonus.
        transform.Find("tips/Fetter/Fetter_name").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickFetterMes);
    }

    /// <summary>
    /// Stats grow linearly per level: attack + (Level - 1) * remouldatt. For example, attack 10,
    /// remouldatt 2 and Level 3 show 14 now and 16 at level 4.
    /// </summary>
    void UpdateMes()
    {
        transform.Find("tips/Leveln_Title/level").GetComponent<Text>().text ="当前等级："+ cardBase.Level;
        transform.Find("tips/Leveln_Title/attack").GetComponent<Text>().text ="攻击："+( cardBase.attack+(cardBase.Level-1) * cardBase.remouldatt);
        transform.Find("tips/Leveln_Title/life").GetComponent<Text>().text = "血量：" + (cardBase.hp + (cardBase.Level - 1) * cardBase.remouldhp);

        transform.Find("tips/NextLeveln_Title/level").GetComponent<Text>().text = "下一等级：" + (cardBase.Level+1);
        transform.Find("tips/NextLeveln_Title/attack").GetComponent<Text>().text = "攻击：" + ( cardBase.attack + cardBase.Level * cardBase.remouldatt);
        transform.Find("tips/NextLeveln_Title/life").GetComponent<Text>().text = "血量：" + (cardBase.hp + cardBase.Level * cardBase.remouldhp);

        //武器
        int attWeapon = 0;
        int hpWepon = 0;
        if (weaponBase != null)
        {
            // Weapon bonus is level times the per-level value, so a level 2 weapon with remouldatt
            // 5 adds 10 attack.
            attWeapon = weaponBase.level * weaponBase.remouldatt;
            hpWepon = weaponBase.level * weaponBase.remouldhp;
            transform.Find("tips/WeaponIcon").gameObject.SetActive(true);
            transform.Find("tips/Weapon_Title").gameObject.SetActive(true);
            transform.Find("tips/Weapon_Title/Text").GetComponent<Text>().text = "专属武器："+weaponBase.name;
            if (cardBase.GetWeaponBase() != null)
            {
                // Shows the level of the card's own weapon; when only the table weapon was found,
                // the label reads as locked instead.
                transform.Find("tips/WeaponIcon/activate").GetComponent<Text>().text = "（" + cardBase.GetWeaponBase().level + "级）";
            }
            else
            {
                transform.Find("tips/WeaponIcon/activate").GetComponent<Text>().text = "未解锁";
            }
            transform.Find("tips/WeaponIcon/attribute").GetComponent<Text>().text ="攻击：" + attWeapon;
            transform.Find("tips/WeaponIcon/des").GetComponent<Text>().text = "血量：" + hpWepon;

            Sprite sprite = Resources.Load<Sprite>("Weapon/" + weaponBase.icon);
            transform.Find("tips/WeaponIcon").GetComponent<Image>().sprite = sprite;
        }
        else
        {
            transform.Find("tips/WeaponIcon").gameObject.SetActive(false);
            transform.Find("tips/Weapon_Title/Text").GetComponent<Text>().text = "专属武器：无";
        }


        //title
        transform.Find("tips/Card_Show/Name/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name));

        transform.Find("tips/des/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name))+":";

        transform.Find("tips/des/des").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.des));


        // Card totals add the talent fields and the weapon bonus to the level-scaled base, which
        // gives the figures on the large card face.
        int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp;
        int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt;

        int totalHp = hp + cardBase.Tone_hp_f2 + cardBase.Tone_hp_f3 + hpWepon;
        int totalAttack= attack + cardBase.Tone_attack_f1 +cardBase.Tone_attack_f4 +cardBase.Tone_attack_f5 + attWeapon;

        transform.Find("tips/Card_Show/Card_BG/Damage").GetComponent<Text>().text = totalAttack.ToString();
        transform.Find("tips/Card_Show/Card_BG/Life").GetComponent<Text>().text = totalHp.ToString();

        Sprite logo = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
        Sprite kuang = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);

        transform.Find("tips/Card_Show/Card_BG/role").GetComponent<Image>().sprite = logo;
        transform.Find("tips/Card_Show/Card_BG/role/kuang").GetComponent<Image>().sprite = kuang;

        transform.Find("tips/Card_Show/Card_BG/role/kuang").gameObject.SetActive(false);

        // Runs after the weapon labels are written, so an inactive weapon overrides the level text
        // set above.
        if(!cardBase.isWeaponActive)
        {
            transform.Find("tips/WeaponIcon/activate").GetComponent<Text>().text = "（未激活）";
        }

        if (PlayerBase.Instance.isAtXinMo)
        {
            ShowFetterTip();
        }
        else
        {
            transform.Find("tips/Fetter").gameObject.SetActive(false);
        }

        // For every other lineup card whose id belongs to fetterBase_card_lineup, a pooled copy
        // with that card's totals is placed on top of it. Fetter id 6 is excluded here, just as
        // ShowFetterTip treats it as no fetter.
        foreach (var item in cards_lineup)
        {
            if(item.GetComponent<CardDragInLineUp>().cardBase != cardBase)
            {
                if(fetterBase_card_lineup.id != 6 && fetterBase_card_lineup.Cards_id.Contains(item.GetComponent<CardDragInLineUp>().cardBase.id))
                {
                    UpdateCardMes (item, item.GetComponent<CardDragInLineUp>().cardBase);
                }
            }
        }

        print(cards_lineup_unuse.Count);
        // Only active unused cards get an overlay, so hidden slots stay bare.
        foreach (var item in cards_lineup_unuse)
        {
            if (fetterBase_card_lineup.id != 6 && fetterBase_card_lineup.Cards_id.Contains(item.GetComponent<CardDrag>().CardBase.id)&&item.activeSelf)
            {
                UpdateCardMes(item, item.GetComponent<CardDrag>().CardBase);
            }
        }
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Repeats the total-stat formula of UpdateMes for another card, but reads the weapon only from
    /// GetWeaponBase(), and writes the result onto a pooled copy at go's position.
    /// </summary>
    void UpdateCardMes(GameObject go, CardBase cardBase)
    {
        GameObject temp= GetCardTempGO();
        temp.transform.position = go.transform.position;

        Sprite logo = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
        Sprite kuang = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);

        temp.transform.Find("Card_BG/role").GetComponent<Image>().sprite = logo;
        temp.transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = kuang;

        int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp;
        int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt;

        WeaponBase weaponTemp = cardBase.GetWeaponBase();
        int weaponHp = 0, weaponAtt=0;

        if(weaponTemp!=null)
        {
            weaponHp = weaponTemp.level * weaponTemp.remouldhp;
            weaponAtt = weaponTemp.level * weaponTemp.remouldatt;
        }

        int totalHp = hp + cardBase.Tone_hp_f2 + cardBase.Tone_hp_f3 + weaponHp;
        int totalAttack = attack + cardBase.Tone_attack_f1 + cardBase.Tone_attack_f4 + cardBase.Tone_attack_f5 + weaponAtt;

        temp.transform.Find("Card_BG/Damage").GetComponent<Text>().text = totalAttack.ToString();
        temp.transform.Find("Card_BG/Life").GetComponent<Text>().text = totalHp.ToString();
    }

    /// <summary>
    /// Returns every overlay copy to the pool so that the next popup starts without stale overlays.
    /// </summary>
    private void OnDisable()
    {
        if(card_fetter_all!=null)
        {
            foreach (var item in card_fetter_all)
            {
                item.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hands out the first inactive pooled copy and activates it. When none is free it instantiates
    /// Card_Monster beside this popup and adds the copy to the pool.
    /// </summary>
    GameObject GetCardTempGO()
    {
        if(card_fetter_all == null)
        {
            card_fetter_all = new List<GameObject>();
        }
        GameObject temp = null;
        foreach (var item in card_fetter_all)
        {
            if(!item.activeSelf)
            {
                temp = item;
                temp.SetActive(true);
                break;
            }
        }

        if(temp == null)
        {
            temp = Instantiate(Resources.Load<GameObject>("Prefabs/Card_Monster"), transform.parent);
            card_fetter_all.Add(temp);
        }

        return temp;
    }

    /// <summary>
    /// The CardTempGO getter also reactivates the Tip_temp container before the card is hidden.
    /// </summary>
    public void OnClickClose()
    {
        TempVariate.Instence.CardTempGO.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Weapons are not looked up in XinMo mode. Otherwise the first table weapon whose card_id
    /// matches is used, and weaponBase stays null when none matches or the list is empty.
    /// </summary>
    void InitWeapon()
    {
        if (PlayerBase.Instance.isAtXinMo)
        {
            weaponBase = null;
            return;
        }
        foreach (var item in ReadDate.Instance.WeaponBases.simple_weapon)
        {
            if(item.card_id == cardBase.id)
            {
                weaponBase = item;
                return;
            }
            else
            {
                weaponBase = null;
            }
        }
    }

    /// <summary>
    /// Also caches FuBenGameManager, which FindHaveCard and the bonus methods read, so this must
    /// run before them.
    /// </summary>
    void ShowFetterTip()
    {
        if (fuBenGameManager == null)
        {
            fuBenGameManager = FindObjectOfType<FuBenGameManager>();
        }

        transform.Find("tips/WeaponIcon").gameObject.SetActive(false);
        transform.Find("tips/Weapon_Title").gameObject.SetActive(false);

        transform.Find("tips/Fetter").gameObject.SetActive(true);

        FetterBase fetterBase = null;
        // The inner break only leaves the member list, so when several fetters list the card, the
        // last one in the table is used.
        foreach (var item in ReadDate.Instance.FetterBases.simple_fetter)
        {
            foreach (var id in item.Cards_id)
            {
                if(id == cardBase.id)
                {
                    fetterBase = item;
                    break;
                }
            }
        }

        // No match, or fetter id 6, is shown as no fetter. The icon, description and member list
        // are hidden, and fetter_temp is cleared for the click handler.
        if(fetterBase==null||fetterBase.id == 6)
        {
            transform.Find("tips/Fetter/Fetter_name/name").GetComponent<Text>().text = "无羁绊";
            transform.Find("tips/Fetter/Fetter_name/icon").gameObject.SetActive(false);
            transform.Find("tips/Fetter/Fetter_name/Des").gameObject.SetActive(false);

            transform.Find("tips/Fetter/Others").gameObject.SetActive(false);
            fetter_temp = null;
            return;
        }
        else
        {
            transform.Find("tips/Fetter/Fetter_name/icon").gameObject.SetActive(true);
            transform.Find("tips/Fetter/Fetter_name/Des").gameObject.SetActive(true);
            transform.Find("tips/Fetter/Others").gameObject.SetActive(true);
        }
        transform.Find("tips/Fetter/Fetter_name/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name))+":";

        fetter_temp = fetterBase;
        // The buff icon is named after the localized fetter name.
        Sprite icon = Resources.Load<Sprite>("Images/Buff/" + SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name)));
        transform.Find("tips/Fetter/Fetter_name/icon").GetComponent<Image>().sprite = icon;

        List<CardBase> cardBases = new List<CardBase>();

        foreach (var item in fetterBase.Cards_id)
        {
            // Card ids map to table rows as id - 1.
            cardBases.Add(new CardBase(ReadDate.Instance.CardBases.simple_card[item-1]));
        }

        foreach (var item in cardBases)
        {
            int index = cardBases.IndexOf(item);
            // Grows the label pool only when this fetter has more members than any fetter shown so
            // far.
            if (index>= fetter_names.Count)
            {
                fetter_names.Add(Instantiate(Resources.Load<GameObject>("Prefabs/Fetter_card_name"), transform.Find("tips/Fetter/Others")));
            }
            fetter_names[index].SetActive(true);
            fetter_names[index].GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(item.name));
            // Members already in the lineup are drawn black, and missing ones grey.
            if(FindHaveCard(item))
            {
                fetter_names[index].GetComponent<Text>().color = Color.black;
            }
            else
            {
                fetter_names[index].GetComponent<Text>().color = Color.grey;
            }
        }

        // Hides labels left over from a larger fetter shown earlier.
        for (int i = cardBases.Count; i < fetter_names.Count; i++)
        {
            fetter_names[i].SetActive(false);
        }

        int count = CardInLineAttribute(fetterBase);

        transform.Find("tips/Fetter/Fetter_name/Des").GetComponent<Text>().text = ("+"+ count);
        fetter_count = count;
        
    }

    void OnClickFetterMes()
    {
        if(fetter_temp ==null)
        {
            TipsMgr.Instance.SendErrorMes("无羁绊");
            return;
        }

        TipsMgr.Instance.SendErrorMes(string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetter_temp.des)),fetter_count));
    }

    bool FindHaveCard(CardBase cardBase)
    {
        foreach (var item in fuBenGameManager.cardInLineUp)
        {
            if(item.GetComponent<CardDragInLineUp>().cardBase.id == cardBase.id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Collects every lineup object whose card id is in the fetter, along with the distinct ids
    /// found. The bonus is returned only when every listed id is present, or for index 5; otherwise
    /// it returns -1. The fetter is read by index, so the caller passes fetter id - 1.
    /// </summary>
    int JianCeHaveFetter(int fetter_id)
    {
        FetterBase fetterBase = ReadDate.Instance.FetterBases.simple_fetter[fetter_id];

        List<GameObject> cards = new List<GameObject>();
        List<int> cardids = new List<int>();

        foreach (var CARDid_IN_TXT in fetterBase.Cards_id)
        {
            foreach (var GAMEOBJECT_IN_SCENE in fuBenGameManager.cardInLineUp)
            {
                if(CARDid_IN_TXT==GAMEOBJECT_IN_SCENE.GetComponent<CardDragInLineUp>().cardBase.id)
                {
                    if(!cardids.Contains(CARDid_IN_TXT))
                    {
                        cardids.Add(CARDid_IN_TXT);
                    }
                    cards.Add(GAMEOBJECT_IN_SCENE);
                }
            }
        }
        if(fetterBase.Cards_id.Count == cardids.Count || fetter_id == 5)
        {
            return GetFetterAttribute(cards, fetter_id,cardids.Count);
        }

        return -1;
    }

    /// <summary>
    /// Index 5 always yields 0; every other fetter yields the lowest level among the matched cards.
    /// </summary>
    int GetFetterAttribute(List<GameObject> cards,int fetter_id,int count)
    {
        if(fetter_id == 5)
        {
            return 0;
        }
        return GetCardLowLv(cards);
    }

    /// <summary>
    /// A card's level is taken as its current attack divided by its table base attack using integer
    /// division, so 30 / 10 gives 3. An empty list gives 0 rather than the 999999 start value.
    /// </summary>
    int GetCardLowLv(List<GameObject> cards)
    {
        int lowLv= 999999;
        if (cards.Count == 0)
        {
            lowLv = 0;
        }
        foreach (var item in cards)
        {
            CardBase cardBase = item.GetComponent<CardDragInLineUp>().cardBase;
            int lv = cardBase.attack / ReadDate.Instance.CardBases.simple_card[cardBase.id - 1].attack;
            if (lowLv > lv)
            {
                lowLv = lv;
            }
        }
        return lowLv;
    }

    /// <summary>
    /// Turns the fetter's table index into a bonus. A value of -1 from JianCeHaveFetter means the
    /// set is incomplete and leaves count at 0. Indexes 1 and 2 double the lowest level, so level 3
    /// gives 6, while 0, 3 and 4 use it as is. Index 5 and an empty lineup also give 0, because
    /// count is only set inside the loops.
    /// </summary>
    int CardInLineAttribute(FetterBase fetterBase)
    {
        int count = 0;
        int atca = -1;
        int atca2 = -1;
        int hp = -1;
        int hp2 = -1;
        int extra = -1;
        int id = fetterBase.id - 1;
        switch (id)
        {
            case 0:
                {
                    atca = JianCeHaveFetter(0);
                }
                break;
            case 1:
                {
                    atca2 = JianCeHaveFetter(1);
                }
                break;
            case 2:
                {
                    hp = JianCeHaveFetter(2);
                }
                break;
            case 3:
                {
                    hp2 = JianCeHaveFetter(3);
                }

                break;
            case 4:
                {
                    extra = JianCeHaveFetter(4);
                }
                break;
            case 5:
                {
                    JianCeHaveFetter(5);
                }
                break;
        }

        if (atca != -1)
        {
            foreach (var item in fuBenGameManager.cardInLineUp)
            {
                CardBase cardBase = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(0, cardBase.id);
                count = atca;
            }
        }

        if (atca2 != -1)
        {
            foreach (var item in fuBenGameManager.cardInLineUp)
            {
                CardBase cardBase = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(1, cardBase.id);
                count = atca2 * 2;
            }
        }

        if (hp != -1)
        {
            foreach (var item in fuBenGameManager.cardInLineUp)
            {
                CardBase cardBase = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(2, cardBase.id);
                count = hp * 2;
            }
        }

        if (hp2 != -1)
        {
            foreach (var item in fuBenGameManager.cardInLineUp)
            {
                CardBase cardBase = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(3, cardBase.id);
                count = hp2;
            }
        }

        if (extra != -1)
        {
            foreach (var item in fuBenGameManager.cardInLineUp)
            {
                CardBase cardBase = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(4, cardBase.id);
                count = extra;
            }
        }
        return count;
    }

    /// <summary>
    /// Parses the fetter's comma-separated card_id text and reports whether c_id is one of the ids;
    /// int.Parse throws on a non-numeric entry.
    /// </summary>
    bool JianCeIsFetterHaveContainCardId(int id, int c_id)
    {
        string[] cIds = ReadDate.Instance.FetterBases.simple_fetter[id].card_id.Split(',');

        foreach (var item in cIds)
        {
            if(int.Parse(item)==c_id)
            {
                return true;
            }
        }

        return false;

    }
}
