/*
 * Buys shown cards every half second while IsBuy stays true, using AutoBuyCard.BuyOneCard, and
 * refreshes the shop whenever no card fits. At zero stars it calls AutoBuyCardEnd on the
 * FuBenGameManager of the same object instead of buying.
 */
using System.Collections;
using UnityEngine;

namespace Auto
{
    /// <summary>
    /// 自动购买：买完展示的卡牌就刷新，星星用完结束
    /// </summary>
    public class AutoBuy : MonoBehaviour
    {
        public bool IsBuy;

        public void BuyCardStar()
        {
            // The coroutine is stopped by name first, so a repeated call never leaves two loops
            // running.
            StopCoroutine("Buy");
            StartCoroutine("Buy");
        }

        IEnumerator Buy()
        {
            FuBenGameManager fuBenMgr = GetComponent<FuBenGameManager>();
            while (IsBuy)
            {
                yield return new WaitForSeconds(0.5f);
                if (!IsBuy)
                {
                    break;
                }
                if (PlayerFuBenBase.Instance.FuBenStar <= 0)
                {
                    fuBenMgr.AutoBuyCardEnd();
                }
                else if (!AutoBuyCard.BuyOneCard(fuBenMgr))
                {
                    fuBenMgr.UpdateCardsInShow();
                }
            }
        }
    }
}
