/*
 * Shows the icon of either a card or a weapon. Each setter clears the other field and loads the
 * icon: cards from Images/Cards by cardrole, weapons from Weapon by icon. The last one set is the
 * one held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class OffLineInfo : MonoBehaviour
{
    private CardBase cardBase;
    private WeaponBase weaponBase;

    public CardBase CardBase { get => cardBase; set { 

            cardBase = value;
            SetCardBase();

        } }
    public WeaponBase WeaponBase { get => weaponBase; set { weaponBase = value;
            SetWeaponBase();
        } }

    void SetCardBase()
    {
        weaponBase = null;
        Sprite sprite = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
        transform.Find("Icon").GetComponent<Image>().sprite = sprite;

    }
    void SetWeaponBase()
    {
        cardBase = null;
        Sprite sprite = Resources.Load<Sprite>("Weapon/" + weaponBase.icon);
        transform.Find("Icon").GetComponent<Image>().sprite = sprite;
    }
}
