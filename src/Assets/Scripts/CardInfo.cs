/*
 * Shows one character card's stats and state on its UI object. Setting CardBase stores the data
 * and calls UpdateCardMes, which works out attack and hp, writes the text fields and shows or
 * hides the locked and active parts. The level bar's cap comes from the FetterInfo on fetterGO, so
 * fetterGO must be assigned before CardBase is set. Each refresh ends with UpdateCardIsHint, which
 * checks the player's prop counts to show the upgrade hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardInfo : MonoBehaviour
{

    //角色卡信息类

    public CardBase cardBase;

    public CardBase CardBase
    {
        get
        {
            return cardBase;
        }
        set
        {
            cardBase = value;
            // Every assignment redraws the card at once, so the new data must be complete when it
            // is set.
            UpdateCardMes();          
        }
    }

    /// <summary>
    /// 更新角色卡牌信息
    /// </summary>
    public void UpdateCardMes()
    {
        // Stats grow linearly with level: attack 100, remouldatt 5 and level 3 give 115.
        int _attack = cardBase.attack + cardBase.remouldatt * cardBase.level;
        int _hp = cardBase.hp + cardBase.remouldhp * cardBase.level;
       

        foreach (var item in cardBase.buffBases)
        {
            if (item.from_type == FromType.Weapon)
            {
                if (item.type == BuffType.UpAttack)
                {
                    // Weapon buffs add a percentage of the base stat, not of the levelled one:
                    // value 20 on attack 100 adds 20. The int cast truncates the fraction.
                    _attack += (int)(cardBase.attack * item.value / 100f);
                }
                else if (item.type == BuffType.UpHp)
                {
                    _hp += (int)(cardBase.hp * item.value / 100f);
                }
                
                    
            }
        }

        transform.Find("Card_BG/Damage").GetComponent<Text>().text = _attack.ToString();
        transform.Find("Card_BG/Life").GetComponent<Text>().text = _hp.ToString();
        transform.Find("DengJi/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name)) + "<size=24>(" + cardBase.level+")</size>";
        // A card counts as usable when the player holds its debris or it is already active; that
        // decides the button, the name and the lock overlay.
        bool isHaveCard = PlayerBase.Instance.IsHaveCardDebris(CardBase);
        transform.Find("DengJi/Active").gameObject.SetActive(!isHaveCard && !cardBase.isActive);
        GetComponent<MyButton>().enabled = isHaveCard || cardBase.isActive;

        transform.Find("DengJi/name").GetComponent<Text>().gameObject.SetActive(isHaveCard || cardBase.isActive);

        transform.Find("Active").gameObject.SetActive(!cardBase.isActive);

        // The level cap is (fetter_lv + 1) * 20: fetter_lv 1 and Level 30 give 30/40 = 0.75 fill.
        float _value = cardBase.Level / ((fetterGO.GetComponent<FetterInfo>().FetterBase.fetter_lv + 1) * 20f);

        transform.Find("DengJi/Image").GetComponent<Image>().fillAmount = _value;

        transform.Find("DengJi/Text").GetComponent<Text>().text = cardBase.Level + "/" + (fetterGO.GetComponent<FetterInfo>().FetterBase.fetter_lv+1) * 20;

        Sprite cardrole = Resources.Load<Sprite>("Images/Cards/" + cardBase .cardrole);
        Sprite cardkuang = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);
        transform.Find("Card_BG/role").GetComponent<Image>().sprite = cardrole;
        transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = cardkuang;

        UpdateCardIsHint();


    }

    public GameObject fetterGO;

    void UpdateCardIsHint()
    {
        // An upgrade needs level of the first prop, level + 1 of the second and level * 10000 of
        // the third: level 2 needs 2, 3 and 20000.
        int need_need_level_count = cardBase.level;
        int need_level_count = cardBase.level + 1;
        int need_level_count_1 = (cardBase.level) * 10000;

        string[] _prop_ids = cardBase.prop_ids.Split(',');
        // With fewer than three ids the hint objects keep their previous state.
        if (_prop_ids.Length < 3)
        {
            return;
        }
        int _count1 = PlayerBase.Instance.GetPropCount(int.Parse(_prop_ids[0]));
        int _count2 = PlayerBase.Instance.GetPropCount(int.Parse(_prop_ids[1]));
        int _count3 = PlayerBase.Instance.GetPropCount(int.Parse(_prop_ids[2]));

        bool IsCanUp = false;

        if (_count1 >= need_need_level_count && _count2 >= need_level_count && _count3 >= need_level_count_1)
        {
            IsCanUp = true;
        }
        transform.Find("Hint").gameObject.SetActive(IsCanUp);
        transform.Find("CanUp").gameObject.SetActive(IsCanUp);

    }
}
