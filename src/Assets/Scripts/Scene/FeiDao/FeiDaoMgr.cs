/*
 * Runs one level of the FeiDao game. Start reads the level row at ReadDate's FeiDaoFuBenLevel,
 * carries the player's health, attack and knife count over from ReadDate, queues the level's
 * monsters with the boss last and sets up five prop timers. Update then releases queued monsters
 * one at a time and drops props on their timers until isOver is set. The level is won when the
 * queue and the field are both empty and lost when the player calls back. Either outcome shows
 * FightResult, and Next or Exit reloads through 100Loading with ReadDate.sceneName set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace FeiDao
{
    /// <summary>
    /// 哪吒闹海（飞刀）玩法管理
    /// </summary>
    public class FeiDaoMgr : MonoBehaviour
    {
        public FeiDaoPlayer player;
        private RectTransform field;//场地：玩家的父物体
        private NaZhaNaoHaiBase levelBase;

        private List<FeiDaoMonster> monsters = new List<FeiDaoMonster>();//还未出场的怪兽
        private List<GameObject> enemies = new List<GameObject>();//场上的怪兽
        /// <summary>
        /// Seconds since the last monster was released; any overshoot carries into the next wait.
        /// </summary>
        private float monster_timer;

        private List<FeiDaoProp> props = new List<FeiDaoProp>();
        /// <summary>
        /// A pool of prop objects; DropProp reuses an inactive one before instantiating another.
        /// </summary>
        private List<GameObject> prop_gos = new List<GameObject>();

        /// <summary>
        /// Set on a win or a loss. It stops Update and makes any further GameLose call do nothing.
        /// </summary>
        private bool isOver;

        void Start()
        {
            //一轮挑战开始时初始化角色属性
            if (ReadDate.Instance.isFirstInit)
            {
                // isFirstInit is set again on a loss, on exit and after the last level, so only
                // the first level of a run resets the player.
                ReadDate.Instance.InitFeiDaoFuBenPlayer();
                ReadDate.Instance.isFirstInit = false;
            }
            // FeiDaoFuBenLevel is used directly as a list index, so it must lie between 0 and
            // Count - 1 of simple_nznh.
            levelBase = ReadDate.Instance.NaZhaNaoHaiBases.simple_nznh[ReadDate.Instance.FeiDaoFuBenLevel];
            transform.Find("Level").GetComponent<Text>().text = string.Format("第{0}关", levelBase.id);

            //角色的血量、攻击、飞刀从上一关带入
            field = player.transform.parent.GetComponent<RectTransform>();
            // The knives are rebuilt each level from the stored count, because every level reloads
            // the scene.
            int count = ReadDate.Instance.player_feidao_count;
            player.Hp = ReadDate.Instance.player_feidao_fuben_hp;
            player.Att = ReadDate.Instance.player_feidao_fuben_att;
            for (int i = 0; i < count; i++)
            {
                player.AddFeiDao(116, player.feiDao_Prefab);
            }
            // FeiDaoPlayer reports its death through callBack and its money or jewel pick-ups
            // through addProp.
            player.callBack = GameLose;
            player.addProp = AddProp;

            //本关的虾将、蟹将、boss
            for (int i = 0; i < levelBase.xia_count; i++)
            {
                monsters.Add(new FeiDaoMonster(Resources.Load<Sprite>("Images/FeiDao/" + levelBase.xia_icon), levelBase.xia_att, levelBase.xia_hp, levelBase.xia_speed, levelBase.xia_hitspeed));
            }
            for (int i = 0; i < levelBase.xie_count; i++)
            {
                monsters.Add(new FeiDaoMonster(Resources.Load<Sprite>("Images/FeiDao/" + levelBase.xie_icon), levelBase.xie_att, levelBase.xie_hp, levelBase.xie_speed, levelBase.xie_hitspeed));
            }
            // The boss is queued after every shrimp and crab. For example, 3 xia and 2 xie make a
            // queue of 6.
            monsters.Add(new FeiDaoMonster(Resources.Load<Sprite>("Images/FeiDao/" + levelBase.boss_icon), levelBase.boss_att, levelBase.boss_hp, levelBase.boss_speed, levelBase.boss_hitspeed));

            //本关的道具
            props.Add(new FeiDaoProp(levelBase.money, Resources.Load<Sprite>("Images/FeiDao/money"), levelBase.money_appear_time, levelBase.money_interval_time, true, FeiDaoPropType.money));
            props.Add(new FeiDaoProp(levelBase.jewel, Resources.Load<Sprite>("Images/FeiDao/jewel"), levelBase.jewel_appear_time, levelBase.jewel_interval_time, true, FeiDaoPropType.jewel));
            props.Add(new FeiDaoProp(levelBase.wheel, Resources.Load<Sprite>("Images/FeiDao/wheel"), levelBase.wheel_appear_time, levelBase.wheel_interval_time, true, FeiDaoPropType.whell));
            props.Add(new FeiDaoProp(levelBase.player_hp, Resources.Load<Sprite>("Images/FeiDao/hp"), levelBase.player_hp_appear_time, levelBase.player_hp_interval_time, true, FeiDaoPropType.hp));
            props.Add(new FeiDaoProp(levelBase.player_att, Resources.Load<Sprite>("Images/FeiDao/att"), levelBase.player_att_appear_time, levelBase.player_att_interval_time, true, FeiDaoPropType.att));

            transform.Find("FightResult").gameObject.SetActive(false);
            transform.Find("FightResult/ButtonNext").gameObject.AddComponent<MyButton>().onClick.AddListener(NextLevel);
            transform.Find("FightResult/ButtonExit").gameObject.AddComponent<MyButton>().onClick.AddListener(ExitGame);
            //退出按钮
            transform.Find("Option/Image/exit").gameObject.AddComponent<MyButton>().onClick.AddListener(ExitGame);
        }

        void Update()
        {
            if (isOver)
            {
                return;
            }
            //每隔monster_appear_time秒出一只怪
            monster_timer += Time.deltaTime;
            // Subtracting keeps the overshoot. With monster_appear_time 2 and a frame that pushes
            // the timer to 2.1, the next monster comes 1.9 s later. At most one monster leaves per
            // frame.
            if (monsters.Count > 0 && monster_timer >= levelBase.monster_appear_time)
            {
                monster_timer -= levelBase.monster_appear_time;
                SendMonster(monsters[0]);
                monsters.RemoveAt(0);
            }

            //道具：首次appear_time秒出现，之后每interval_time秒出现
            foreach (var item in props)
            {
                item.timer += Time.deltaTime;
                // A prop waits appear_time before its first drop and interval_time between later
                // drops. The timer is reset to 0, so overshoot is lost, unlike with monsters. With
                // appear 5 and interval 10, drops come near 5, 15 and 25 s.
                if (item.timer >= (item.isFirst ? item.appear_time : item.interval_time))
                {
                    item.timer = 0;
                    item.isFirst = false;
                    DropProp(item);
                }
            }
        }

        /// <summary>
        /// 从场地边缘放出一只怪兽
        /// </summary>
        void SendMonster(FeiDaoMonster monster)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/FeiDao/Enemy"), field);
            // Half the field size puts the spawn on the border. One coin picks the left/right or
            // the bottom/top edges, a second coin picks which of the two, and the other axis is
            // random. For a 1000 × 1500 field this gives x = ±500 with y in -750…750.
            float x = field.sizeDelta.x / 2, y = field.sizeDelta.y / 2;
            if (Random.Range(0, 2) == 0)
            {
                go.transform.localPosition = new Vector3(Random.Range(0, 2) == 0 ? -x : x, Random.Range(-y, y), 0);
            }
            else
            {
                go.transform.localPosition = new Vector3(Random.Range(-x, x), Random.Range(0, 2) == 0 ? -y : y, 0);
            }
            go.transform.Find("Icon").GetComponent<Image>().sprite = monster.sprite;
            Enemy enemy = go.GetComponent<Enemy>();
            enemy.target = player.gameObject;
            enemy.Monster = monster;
            // EnemyDie is how this manager learns of a death, which it needs for the win check.
            enemy.callBack = EnemyDie;
            // Tracked so that EnemyDie can tell when the field is empty.
            enemies.Add(go);
        }

        /// <summary>
        /// 在场地内随机位置放出道具
        /// </summary>
        void DropProp(FeiDaoProp prop)
        {
            GameObject go = prop_gos.Find(p => !p.activeSelf);
            if (go == null)
            {
                go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/FeiDao/Prop"), field);
                prop_gos.Add(go);
            }
            // The object is named after the prop type, for example "money".
            go.name = prop.propType.ToString();
            go.transform.localPosition = new Vector3(Random.Range(-field.sizeDelta.x / 2, field.sizeDelta.x / 2), Random.Range(-field.sizeDelta.y / 2, field.sizeDelta.y / 2), 0);
            go.transform.Find("Icon").GetComponent<Image>().sprite = prop.sprite;
            go.GetComponent<Prop>().FeiDaoProp = prop;
            go.SetActive(true);
        }

        /// <summary>
        /// 玩家得到金钱或钻石
        /// </summary>
        void AddProp(int id, int count)
        {
            PlayerBase.Instance.AddProp(id, count);
        }

        /// <summary>
        /// 怪兽死亡
        /// </summary>
        void EnemyDie(GameObject go)
        {
            // Unknown or already removed objects are ignored, so a second report for the same
            // enemy neither destroys it twice nor wins twice.
            if (!enemies.Contains(go))
            {
                return;
            }
            enemies.Remove(go);
            Destroy(go);
            // A win needs both an empty queue and an empty field.
            if (monsters.Count <= 0 && enemies.Count <= 0)
            {
                GameWon();
            }
        }

        /// <summary>
        /// 本关胜利
        /// </summary>
        void GameWon()
        {
            isOver = true;
            print("游戏胜利");
            // The level index advances, and feiDao_max_level only ever grows with it.
            ReadDate.Instance.FeiDaoFuBenLevel++;
            if (PlayerBase.Instance.feiDao_max_level < ReadDate.Instance.FeiDaoFuBenLevel)
            {
                PlayerBase.Instance.feiDao_max_level = ReadDate.Instance.FeiDaoFuBenLevel;
            }
            //最后一关之后本轮结束
            bool hasNext = ReadDate.Instance.FeiDaoFuBenLevel < ReadDate.Instance.NaZhaNaoHaiBases.simple_nznh.Count;
            if (!hasNext)
            {
                ReadDate.Instance.isFirstInit = true;
            }
            transform.Find("FightResult/ShengLi").gameObject.SetActive(true);
            transform.Find("FightResult/ShiBai").gameObject.SetActive(false);
            transform.Find("FightResult/ButtonNext").gameObject.SetActive(hasNext);
            transform.Find("FightResult").gameObject.SetActive(true);
        }

        /// <summary>
        /// 玩家死亡，本轮失败
        /// </summary>
        void GameLose()
        {
            if (isOver)
            {
                return;
            }
            isOver = true;
            print("游戏失败");
            // A loss ends the run, so the next Start reinitialises the player.
            ReadDate.Instance.isFirstInit = true;
            transform.Find("FightResult/ShengLi").gameObject.SetActive(false);
            transform.Find("FightResult/ShiBai").gameObject.SetActive(true);
            transform.Find("FightResult/ButtonNext").gameObject.SetActive(false);
            transform.Find("FightResult").gameObject.SetActive(true);
        }

        /// <summary>
        /// 下一关
        /// </summary>
        void NextLevel()
        {
            // This reloads this scene through 100Loading, which reads sceneName, and Start then
            // uses the raised level.
            ReadDate.Instance.sceneName = "11_NaoHai";
            SceneManager.LoadScene("100Loading");
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        void ExitGame()
        {
            // Leaving mid-run also ends the run, so coming back starts a new one.
            ReadDate.Instance.isFirstInit = true;
            ReadDate.Instance.sceneName = "02_Main";
            SceneManager.LoadScene("100Loading");
        }
    }
}
