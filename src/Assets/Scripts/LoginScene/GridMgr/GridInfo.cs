/*
 * Runs one grid slot that holds a card or a weapon and accrues offline earnings for it. The
 * CardBase or WeaponBase setter shows the item's icon and panel and seeds loadingTimer and the
 * stored money or jewel from the item. UpdateLoading then adds elapsed units up to maxTimer,
 * credits level-scaled earnings to PlayerBase's offline totals and to the item, and fills the Time
 * image. Tapping Time pays the stored amount to the player, resets it, refreshes the top bar and
 * plays a coin-flight animation. Empty slots instead show a red hint when cards or weapons remain
 * unplaced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GridInfo : MonoBehaviour
{
  
      
       private CardBase cardBase;
       private WeaponBase weaponBase;
     
       private int id;
       /// <summary>
       /// Elapsed counter for whichever item is set. It is kept equal to that item's timer and
       /// capped at maxTimer.
       /// </summary>
       private int loadingTimer;
       private int money;
       private int jewel;
 
       private GameObject lock_go;
       private bool isCard;

      /// <summary>
      /// Cap on accrued time. Both the Time fill ratio and further earnings stop at this value.
      /// </summary>
      private int maxTimer = 7200;

       /// <summary>
       /// Must be assigned before the Time button is tapped, because its top bar supplies the
       /// PlayerMesInfo to refresh.
       /// </summary>
       public MainManager mainManager;

       public int Id { get => id; set => id = value; }

       private void Awake()
       {
              // lock_go is cached here so the item setters, which hide it, can run as soon as the
              // object is awake.
              lock_go = transform.Find("Lock").gameObject;
       }

	private void Start()
	{
           
            MyButton myButton = transform.Find("Time").gameObject.AddComponent<MyButton>();
            myButton.onClick.AddListener(
            () => {
                   if (cardBase != null)
                   {
                          // Pays out the money stored so far and zeroes both the local copy and
                          // the card's copy, so the next accrual starts from nothing.
                          PlayerBase.Instance.AddMoney(money);
                          money = 0;
                          cardBase.money = 0;
                          cardBase.timer = 0;
                          transform.Find("Panel/Money/Text").GetComponent<Text>().text = cardBase.money.ToString();
                   }
                   if (weaponBase != null)
                   {
                          PlayerBase.Instance.AddJewel(jewel);
                          jewel = 0;
                          weaponBase.jewel = 0;
                          weaponBase.timer = 0;
                          transform.Find("Panel/Jewel/Text").GetComponent<Text>().text = weaponBase.jewel.ToString();
                   }
                   // Resetting loadingTimer to 0 along with the item's timer keeps the two in
                   // step, so the next UpdateLoading credits only time gained after this tap.
                   loadingTimer = 0;
                   transform.Find("Time").GetComponent<Image>().fillAmount = 0;
                   mainManager.GetTopGoTrf().GetComponent<PlayerMesInfo>().UpdatePlayerMes();
                   StartCoroutine(JewelorMoneyAnimation());
            });
       
          
       
	}
      
       
	public CardBase CardBase { get => cardBase; set
         {
                  cardBase = value;
            UpdaGridMesWithCard();
         } 
          }
       public WeaponBase WeaponBase { get => weaponBase; set {
                       weaponBase = value;
                       UpdaGridMesWithWeapon();
            } }
       public bool IsCard { get => isCard; set => isCard = value; }

       private void UpdaGridMesWithCard()
       {
              // An empty slot hides the timer and panel but leaves lock_go and the Icon sprite as
              // they were.
              if (cardBase == null)
              {
                     transform.Find("Time").gameObject.SetActive(false);
                     transform.Find("Panel").gameObject.SetActive(false);
                     return;
              }
              //加载卡牌数据
              lock_go.SetActive(false);
              transform.Find("Time").gameObject.SetActive(true);
              // Seeding loadingTimer from the card lets UpdateLoading compute the gain as
              // loadingTimer minus cardBase.timer.
              loadingTimer = cardBase.timer;

              money = cardBase.money;
              Sprite sprite = Resources.Load<Sprite>("Images/Cards/"+cardBase.cardrole);
              transform.Find("Icon").GetComponent<Image>().sprite = sprite;
              transform.Find("Panel").gameObject.SetActive(true);


              transform.Find("Panel/Play").gameObject.SetActive(false);
              transform.Find("Panel/Jewel").gameObject.SetActive(false);
              transform.Find("Panel/Money").gameObject.SetActive(true);




              transform.Find("Panel/Money/Text").GetComponent<Text>().text = cardBase.money.ToString();

              
              
       }
       private void UpdaGridMesWithWeapon()
       {
              if (weaponBase == null)
              {
                     transform.Find("Time").gameObject.SetActive(false);
                     transform.Find("Panel").gameObject.SetActive(false);
                     
                     return;
              }
              //加载卡牌数据
              lock_go.SetActive(false);
              transform.Find("Time").gameObject.SetActive(true);
              // Same seeding as for a card, but the stored amount is jewel and the icon comes from
              // the Weapon folder.
              loadingTimer = weaponBase.timer;
              jewel = weaponBase.jewel;

              Sprite sprite = Resources.Load<Sprite>("Weapon/" + weaponBase.icon);
              transform.Find("Icon").GetComponent<Image>().sprite = sprite;
              transform.Find("Panel").gameObject.SetActive(true);

              transform.Find("Panel/Play").gameObject.SetActive(false);
              transform.Find("Panel/Money").gameObject.SetActive(false);
              transform.Find("Panel/Jewel").gameObject.SetActive(true);

              transform.Find("Panel/Jewel/Text").GetComponent<Text>().text = weaponBase.jewel.ToString();

          
       }

       
       /// <summary>
       /// 计算机收益
       /// </summary>
       /// <param name="count"></param>
       public void UpdateLoading(long count)
       {
              if (cardBase == null && weaponBase == null)
              {
                     return;
              }
              // Capping count before the int cast keeps a large long from overflowing; for
              // example, 10000 becomes 7200.
              count = count > maxTimer ? maxTimer : count;
              loadingTimer =  loadingTimer + (int)count;
              loadingTimer = loadingTimer > maxTimer ? maxTimer : loadingTimer;

              // The gain is the new time minus the card's last recorded time, times its level.
              // Example: timer 7000, count 500 and level 3 give loadingTimer 7500, capped to 7200,
              // so 200 × 3 = 600 is added to lixian_money and to money. cardBase.timer then
              // becomes 7200, which blocks any further accrual.
              if (cardBase != null && cardBase.timer < maxTimer)
              {
                     PlayerBase.Instance.lixian_money += (loadingTimer-cardBase.timer) * cardBase.level;
                     money += (loadingTimer - cardBase.timer) * cardBase.level;
                     cardBase.timer = loadingTimer;
                     cardBase.money = money;
                     
                     transform.Find("Panel/Money/Text").GetComponent<Text>().text = cardBase.money.ToString();
              }
              // Weapons accrue the same way, scaled by weapon level, into lixian_jewel and jewel.
              if (weaponBase != null && weaponBase.timer < maxTimer)
              {
                     PlayerBase.Instance.lixian_jewel += (loadingTimer - weaponBase.timer) * weaponBase.level;
                     jewel += (loadingTimer - weaponBase.timer) * weaponBase.level;
                     weaponBase.timer = loadingTimer;
                     weaponBase.jewel = jewel;

                     transform.Find("Panel/Jewel/Text").GetComponent<Text>().text = weaponBase.jewel.ToString();
              }
              // A full timer re-enables the collect button. GetComponent returns null if this runs
              // before Start has added the button.
              if (loadingTimer >= maxTimer)
              {
                     MyButton tempButton = transform.Find("Time").gameObject.GetComponent<MyButton>();
                     if (tempButton != null)
                     {
                            tempButton.enabled = true;
                     }
              }
              // The fill is the fraction of maxTimer reached; for example, 3600 gives 0.5.
              transform.Find("Time").GetComponent<Image>().fillAmount = loadingTimer*1.0f/ maxTimer;
       }

       /// <summary>
       /// 判断定时器是否能被加载
       /// </summary>
       /// <returns></returns>
       public bool IsCanLoading()
       {
              return loadingTimer < maxTimer;
       }
       /// <summary>
       /// 宝石 金币产出动画
       /// </summary>
       /// <returns></returns>
       IEnumerator JewelorMoneyAnimation()
       {
              List<GameObject> temp_go = new List<GameObject>();
              // Coins spawn at random offsets of up to 30 units on each axis around the slot.
              // Weapon slots swap each coin's sprite for the gem image.
              float randRadis = 30.0f;
              for (int i = 0; i < 10; i++)
              {
                     GameObject jinbi = Instantiate(Resources.Load<GameObject>("Prefabs/UI/LiXian/JinBi_effect"),GameObject.Find("Canvas").transform);
                     jinbi.transform.position = transform.position + new Vector3(Random.Range(-randRadis, randRadis), Random.Range(-randRadis, randRadis), 0);
                     if (weaponBase!=null)
                     {
                            jinbi.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Award/Props/宝石");
                     }
                     temp_go.Add(jinbi);
              }
              yield return new WaitForSeconds(0.2f);
              // The flight target is the Money entry in the top bar, or Jewel for a weapon slot.
              Vector3 pos = FindObjectOfType<MainManager>().GetTopGoTrf().Find("Money").position;
              if (weaponBase != null)
              {
                     pos = FindObjectOfType<MainManager>().GetTopGoTrf().Find("Jewel").position;
              }
              // Each frame every coin moves up to 700 units per second toward the target.
              // MoveTowards lands exactly on the target once it is within reach, so arrived coins
              // are hidden and counted again on each pass. The loop ends when that count equals
              // the list size.
              while (true)
              {
                     int i = 0;
                     foreach (GameObject item in temp_go)
                     {
                            item.transform.position = Vector3.MoveTowards(item.transform.position, pos, (Time.deltaTime * 700));
                            if (item.transform.position == pos)
                            {
                                   item.SetActive(false);
                                   i++;
                            }
                     }
                     if (i == temp_go.Count)
                            break;
                     yield return Time.deltaTime;
              }
              for (int i = 0; i < temp_go.Count; i++)
              {
                     Destroy(temp_go[i]);
                     // Stepping i back after RemoveAt keeps the index at 0, so every coin is
                     // destroyed and the list is emptied.
                     temp_go.RemoveAt(i);
                     i--;
              }
       }
       private void OnLockGrid(int id)
       {
              // jinbi, zuanshi and shipin each hide the lock, while any other expend_type leaves
              // it showing. The panel is hidden in every case.
              switch (ReadDate.Instance.LockGridBases.simple_lockgrid[id].expend_type)
              {
                     case LockType.jinbi:

                           lock_go.SetActive(false);
                           break;
                     case LockType.zuanshi:
                           
                           lock_go.SetActive(false);
                           break;
                     case LockType.shipin:
                           
                           lock_go.SetActive(false);
                           break;
              }
              transform.Find("Panel").gameObject.SetActive(false);
       }
       public void UpdateMesWithHint()
       {
              //判定红点是否显示
              bool isHint = false;
              // Only an empty slot can show the hint; an occupied one always hides it. A card slot
              // hints when the player owns more cards than offline_cards holds, and a weapon slot
              // likewise for weapons. For example, 5 cards with 3 placed shows the hint.
              if (weaponBase == null && cardBase == null)
              {
                     if (isCard)
                     {//卡牌界面的红点显示
                            if (PlayerBase.Instance.cardBases.Count > PlayerBase.Instance.offline_cards.Count)
                            {
                                   isHint = true;//显示
                            }
                     }
                     else
                     {//卡牌下的武器界面红点
                            if (PlayerBase.Instance.weaponBases.Count >  PlayerBase.Instance.offline_weapons.Count)
                            {
                                   isHint = true;//显示
                            }
                     }
              }
             
              transform.Find("Hint").gameObject.SetActive(isHint);//显示或隐藏
           
       }

}
