/*
 * Drives one chasing enemy. Each frame Update moves it toward target, runs the contact-attack
 * cooldown and counts down per-weapon hit immunity. Trigger events switch between chasing and
 * attacking, and apply weapon damage through Hit. Hit reports damage and death through the
 * callbacks and refreshes the Hp and Attack labels. monster must be assigned before a target is
 * set or a hit lands, because Update and Hit read it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FeiDao
{
    public class Enemy : MonoBehaviour
    {
        private FeiDaoMonster monster;
        /// <summary>
        /// Assigning also rewrites the child labels, so they show the new monster's values at once.
        /// </summary>
        public FeiDaoMonster Monster { set { monster = value; UpdateMes(); } }
        public GameObject target;

        private bool isComeUp = false;
        public CallBack<GameObject> callBack;//敌人死亡的回调
        public CallBack<GameObject,int> hit_callBack;//玩家攻击怪兽的回调

        private float hit_timer = 0;
        /// <summary>
        /// Starting at the maximum lets the first contact attack immediately.
        /// </summary>
        private float att_timer = 1;
        private float att_Max_timer = 1;
        private bool isCan_att = true;
        private float magnitude;

        //有飞刀碰撞怪兽,那么1秒内同一飞刀不会再次造成伤害
        private List<GoTimer> feiDaoTimers = new List<GoTimer>();

        private void Update()
        {
            if(target!=null && !isComeUp)//有目标且未接触玩家时追击
            {
                // Hit sets hit_timer to 1, so for one second after each hit the enemy moves at
                // hitspeed instead of speed.
                if (hit_timer<= 0)
                {
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position, Time.deltaTime * monster.speed);
                }
                else
                {
                    hit_timer -= Time.deltaTime;
                    transform.position = Vector3.MoveTowards(transform.position, target.transform.position, Time.deltaTime * monster.hitspeed);
                }
            }

            if (!isCan_att)//cd未完成
            {
                att_timer += Time.deltaTime;
                if (att_timer>=att_Max_timer)
                {
                    isCan_att = true;
                }
            }

            if (isComeUp)
            {
                if (att_timer >= att_Max_timer)//无cd且维持攻击玩家
                {
                    isCan_att = false;
                    // Subtracting keeps the overshoot: 1.2 becomes 0.2, and the next attack needs
                    // another 0.8 seconds of accumulation.
                    att_timer -= att_Max_timer;
                    Attack_Target();
                    print("攻击");
                }

                if (target != null)
                {
                    // magnitude is the distance recorded when contact began, so the chase resumes
                    // only once the player is farther away than that.
                    if ((target.transform.position- transform.position).magnitude>magnitude)//距离超过接触时的距离后重新追击
                    {
                        isComeUp = false;
                    }                
                }
            }

            for (int i = 0; i < feiDaoTimers.Count; i++)
            {
                feiDaoTimers[i].timer -= Time.deltaTime;
                if (feiDaoTimers[i].timer<=0)
                {
                    // Stepping i back keeps the element that shifts into slot i from being
                    // skipped.
                    feiDaoTimers.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// 受到伤害
        /// </summary>
        /// <param name="damage">Damage.</param>
        public void Hit(int damage)
        {
            monster.hp -= damage;
            hit_timer = 1;
            if (hit_callBack != null)
            {
                hit_callBack.Invoke(gameObject, damage);
            }

            // The enemy is not destroyed here. Destroying it is left to whoever handles callBack.
            if (monster.hp <= 0)
            {
                if (callBack!=null)
                {
                    callBack.Invoke(gameObject);
                }
            }

            UpdateMes();
        }

        public void Attack_Target()
        {
            if (target!=null)
            {
                target.GetComponent<FeiDaoPlayer>().Hit(monster.att);
            }
                        
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.tag=="Player")
            {
                isComeUp = true;
                // The distance is taken to target, not to the colliding object.
                magnitude = (target.transform.position - transform.position).magnitude;
            }

            if (collision.tag == "Weapon")
            {
                // A weapon already in the list has hit within the last second and deals no damage.
                foreach (GoTimer item in feiDaoTimers)
                {
                    if (item.go== collision.gameObject)
                    {
                        return;
                    }
                }
                // The damage comes from the player's Att, not from the weapon.
                Hit(target.GetComponent<FeiDaoPlayer>().Att);
                feiDaoTimers.Add(new GoTimer(collision.gameObject,1));
            }
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            if (other.tag=="Player")
            {
                isComeUp = false;
            }
        }

        /// <summary>
        /// 更新血量和攻击
        /// </summary>
        private void UpdateMes()
        {
            // Requires children named Hp and Attack, each carrying a Text.
            transform.Find("Hp").GetComponent<Text>().text= monster.hp.ToString();
            transform.Find("Attack").GetComponent<Text>().text = monster.att.ToString();
        }
    }

    /// <summary>
    /// Pairs a weapon object with its remaining immunity seconds.
    /// </summary>
    public class GoTimer
    {
        public GameObject go;
        public float timer;

        public GoTimer(GameObject feidao,float timer)
        {
            this.go = feidao;
            this.timer = timer;
        }
    }
}
