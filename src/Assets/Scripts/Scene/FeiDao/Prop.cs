/*
 * Hands a dropped FeiDao item to the player on trigger contact. Any collider tagged Player must
 * carry a FeiDaoPlayer, which receives this object.
 */
using UnityEngine;

namespace FeiDao
{
    /// <summary>
    /// 飞刀玩法的道具：碰到玩家时被拾取
    /// </summary>
    public class Prop : MonoBehaviour
    {
        public FeiDaoProp FeiDaoProp;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag == "Player")
            {
                collision.GetComponent<FeiDaoPlayer>().OnTriggerProp(gameObject);
            }
        }
    }
}
