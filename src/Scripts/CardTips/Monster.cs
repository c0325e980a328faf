/*
 * Holds one fighting card's health and damage, worked out from its CardBase when that property is
 * set, and shows both on the card's Life and Damage texts. DeductBlood stops health at zero and
 * then asks the owning Player to remove the card; RecoverBlood adds health with no upper limit.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中的卡牌
/// </summary>
public class Monster : MonoBehaviour
{
    public enum MonsterType
    {
        self_enemy_type,
        enemy_boss_type,
        enemy_self_type,
        self_boss_type
    }

    public GameObject cardgo;

    public Player player;

    public Transform localTrf;

    //是否已经攻击过boss
    public bool isSellToBoss;

    private CardBase cardBase;

    private int hp;

    private int damage;

    public int Hp { get => hp; }

    public int Damage { get => damage; }

    public CardBase CardBase
    {
        get => cardBase;
        set
        {
            cardBase = value;
            //与阵容中卡牌显示的属性一致
            WeaponBase weaponBase = cardBase.GetWeaponBase();
            int weaponHp = 0;
            int weaponAtt = 0;
            if (weaponBase != null)
            {
                weaponHp = weaponBase.level * weaponBase.remouldhp;
                weaponAtt = weaponBase.level * weaponBase.remouldatt;
            }
            // Id 0 gives zero health, though damage is still worked out. For example, hp 100,
            // level 3, remouldhp 10, talents 5 and 0, and a level-2 weapon with remouldhp 4 give
            // 100 + 20 + 5 + 0 + 8 = 133.
            hp = cardBase.id == 0 ? 0 : cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp + cardBase.Tone_hp_f2 + cardBase.Tone_hp_f3 + weaponHp;
            damage = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt + cardBase.Tone_attack_f1 + cardBase.Tone_attack_f4 + cardBase.Tone_attack_f5 + weaponAtt;
            transform.Find("Card_BG/role").GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
            UpdateMes();
        }
    }

    public void DeductBlood(int value)
    {
        hp -= value;
        hp = hp < 0 ? 0 : hp;
        UpdateMes();
        // player must be set by this point. A further hit on a card already at 0 calls RemoveCard
        // again.
        if (hp == 0)
        {
            player.RemoveCard(this);
        }
    }

    public void RecoverBlood(int value)
    {
        hp += value;
        UpdateMes();
    }

    void UpdateMes()
    {
        transform.Find("Card_BG/Life").GetComponent<Text>().text = hp.ToString();
        transform.Find("Card_BG/Damage").GetComponent<Text>().text = damage.ToString();
    }
}
