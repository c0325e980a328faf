/*
 * Buys shown cards into the line-up every half second while IsBuy is true. The first time the
 * stars run out or no card fits, it clears IsBuy and resets the scene's BuyAutoCard label.
 * BuyOneCard is shared with AutoBuy, which keeps going by refreshing the shop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Auto
{
    /// <summary>
    /// 自动购买卡牌：把展示的卡牌买进阵容，直到没有卡牌或星星不足
    /// </summary>
    public class AutoBuyCard : MonoBehaviour
    {
        public bool IsBuy;

        public void BuyCardStar()
        {
            StopCoroutine("Buy");
            StartCoroutine("Buy");
        }

        IEnumerator Buy()
        {
            FuBenGameManager fuBenMgr = GetComponent<FuBenGameManager>();
            while (IsBuy)
            {
                yield return new WaitForSeconds(0.5f);
                // IsBuy is tested again after the wait because it may have been cleared during it.
                if (IsBuy && (PlayerFuBenBase.Instance.FuBenStar <= 0 || !BuyOneCard(fuBenMgr)))
                {
                    IsBuy = false;
                    GameObject.Find("Canvas").transform.Find("Formation/BuyAutoCard/Text").GetComponent<Text>().text = "启用自动购买";
                }
            }
        }

        /// <summary>
        /// 买一张展示的卡牌：放到同一张卡牌的位置（升级），否则放到第一个空位
        /// </summary>
        public static bool BuyOneCard(FuBenGameManager fuBenMgr)
        {
            foreach (GameObject card in fuBenMgr.cards)
            {
                // Hidden cards, and cards whose CanvasGroup does not block raycasts, are not
                // offered.
                if (!card.activeSelf || !card.GetComponent<CanvasGroup>().blocksRaycasts)
                {
                    continue;
                }
                int id = card.GetComponent<CardDrag>().CardBase.id;
                // pos_list holds a card id per slot and 0 for an empty slot. With pos_list [0, 7,
                // 0], id 7 gives index 1, which is slot "2". Id 9 finds no match, so the first 0
                // gives index 0, which is slot "1".
                int pos = PlayerFuBenBase.Instance.pos_list.IndexOf(id);
                if (pos < 0)
                {
                    pos = PlayerFuBenBase.Instance.pos_list.IndexOf(0);
                }
                if (pos >= 0)
                {
                    fuBenMgr.ChangeCardPos((pos + 1).ToString(), card);
                    return true;
                }
            }
            // Reached when no shown card can be placed, including when there are no cards at all.
            return false;
        }
    }
}
