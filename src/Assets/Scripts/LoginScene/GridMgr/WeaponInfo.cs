/*
 * Fills one weapon entry with its icon, name and the owning card's label. Details are shown only
 * when the player holds debris for the weapon or has activated it. A red hint appears when the
 * upgrade materials are sufficient.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class WeaponInfo : MonoBehaviour
{
    private WeaponBase weaponBase;
    private Sprite sprite;

    public WeaponBase WeaponBase { get => weaponBase; set { 
            
            weaponBase = value;
            UpdateMes();


        } }

    public void UpdateMes()
    {
        bool isHaveDebris = PlayerBase.Instance.IsHaveWeaPonDebris(weaponBase);
        sprite = Resources.Load<Sprite>("Weapon/" + weaponBase.icon);
      
        transform.Find("Icon").GetComponent<Image>().sprite = sprite;
        transform.Find("Name").GetComponent<Text>().text = weaponBase.name;

        // card_id is 1-based, hence the minus one when indexing simple_card.
        CardBase cardBase = ReadDate.Instance.CardBases.simple_card[weaponBase.card_id - 1];
        // The card's name field holds a numeric string that is used as a LanguageMgr key.
        transform.Find("Image/Text").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse( cardBase.name))+ "专属武器";


        transform.Find("Active").gameObject.SetActive(!weaponBase.isActive);

        //未拥有详细内容
        transform.Find("Name").gameObject.SetActive((isHaveDebris|| weaponBase.isActive));
        transform.Find("Image").gameObject.SetActive(isHaveDebris || weaponBase.isActive);

        
        transform.Find("IsHaveDebris").gameObject.SetActive((!isHaveDebris) && (!weaponBase.isActive));

        //是否可以点击查看详情
        GetComponent<MyButton>().enabled= (isHaveDebris || weaponBase.isActive);
        print(isHaveDebris);
        UpdateWeaponIsHint();
    }

    /// <summary>
    /// 判断武器是否有红点和更新武器红点
    /// </summary>
    void UpdateWeaponIsHint()
    {
        //判断武器是否有红点
        int level = weaponBase.level;
        int level1 = weaponBase.level+1;
        int level2 = weaponBase.level*10000;

        string [] ids=weaponBase.prop_ids.Split(',');
        // With fewer than three prop ids the method returns before touching Hint, which keeps its
        // previous state.
        if (ids.Length < 3)
        {
            return;
        }

        int count1 = PlayerBase.Instance.GetPropCount(int.Parse(ids[0]));
        int count2 = PlayerBase.Instance.GetPropCount(int.Parse(ids[1]));
        int count3 = PlayerBase.Instance.GetPropCount(int.Parse(ids[2]));

        bool isHaveHint = false;
        // The thresholds grow with level: at level 2 the three props need at least 2, 3 and 20000.
        if (count1 >= level &&
            count2 >= level1 &&
            count3 >= level2)
        {
            isHaveHint = true;

        }
        transform.Find("Hint").gameObject.SetActive(isHaveHint);

    }

    
}
