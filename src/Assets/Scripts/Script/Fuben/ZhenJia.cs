/*
 * Runs two UI minigames. XinMoMgr lays out a 24-card grid. Each round it reads a level's config
 * row, enables only that row's cards and hides the target icon on one of them at random; picking
 * it before the countdown ends adds ten seconds and starts the next level. Each level's rewards
 * are rolled against their odds, credited to the player at once and summed for the result screen.
 * WuDi.GameMgr scrolls background tiles and pooled obstacle rows upward, speeding up with each
 * spawn, until a Player trigger sets isDie, which freezes scrolling and lane input.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace XinMo
{
    /// <summary>
    /// 真假悟空玩法脚本
    /// </summary>
    public class XinMoMgr : MonoBehaviour
    {
        /// <summary>
        /// The 24 card instances, indexed by the same number stored in each card's CardClick.Id, so
        /// a config index addresses both.
        /// </summary>
        private List<GameObject> cards = new List<GameObject>();
        /// <summary>
        /// Zero-based indices of the cards that can be picked this round, rebuilt from the level's
        /// psid string in StarGame.
        /// </summary>
        private List<int> ids = new List<int>();
        /// <summary>
        /// One-based level number, used as simple_zjwk[level - 1] and capped at 30 by
        /// ClickCardButton.
        /// </summary>
        private int level = 1;
        public List<Sprite> images;
        /// <summary>
        /// Countdown seconds shared across rounds; a win adds 10 to whatever is left, so 4
        /// remaining seconds start the next round with 14.
        /// </summary>
        private float time = 10;//计时器
        /// <summary>
        /// Card index holding the target icon this round; ClickCardButton compares the clicked
        /// card's Id against it.
        /// </summary>
        int winner_id;
        /// <summary>
        /// Running total per award id of everything won this session, shown when the game ends.
        /// </summary>
        private Dictionary<int, int> dic_awards = new Dictionary<int, int>();
        private List<AwardBase> temp_awards;

        //奖励图标
        private List<GameObject> award_props = new List<GameObject>();
        /// <summary>
        /// Pooled entries for the rules panel, kept apart from award_props so both panels can show
        /// different lists at once.
        /// </summary>
        private List<GameObject> award_props_des = new List<GameObject>();

        bool isFinish;
        void Start()
        {
            AudioMgr.AudioMgr.Instance.PlayAudioWithMusic(Resources.Load<AudioClip>("Mp3/zhandoubeijing"));
            cards.Clear();
            level = 1;

            // Shows the starting countdown before any round begins.
            transform.Find("BG/Time").GetComponent<Text>().text = time.ToString();
            GameObject card = Resources.Load<GameObject>("Prefabs/UI/FuBen/XinMo/c_card_xinmo");

            for (int i = 0; i < 24; i++)
            {
                // Every card goes under BG/Pos, so the parent's layout sets the grid positions.
                var go = Instantiate<GameObject>(card, transform.Find("BG/Pos"));
                go.AddComponent<CardClick>();
                go.GetComponent<CardClick>().Id = i;
                //为牌添加点击委托

                var button = go.AddComponent<MyButton>();
                button.onClick.AddListener(delegate { ClickCardButton(go); });
                // Cards start unclickable; StarGame enables only the current round's candidates.
                button.enabled = false;
                cards.Add(go);
            }

            //关卡按钮绑定事件
            transform.Find("StarGame/Button").GetComponent<MyButton>().onClick.AddListener(StarGame);
            //结算界面退出
            transform.Find("FightResult/ButtonExit").GetComponent<MyButton>().onClick.AddListener(delegate
            {
                ExitGame();
            });

            //退出按钮
            transform.Find("Option/Image/exit").gameObject.AddComponent<MyButton>().onClick.AddListener(ExitGame);
            //玩法规则
            transform.Find("Option/Image/des").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickDesButton);
            //音乐按钮
            transform.Find("Option/Image/music").gameObject.AddComponent<MyButton>().onClick.AddListener(delegate {
                TipsMgr.Instance.ShowSheZhi();
            });

            // Opens the rules panel on entry while the tips flag is set; StarGame clears the flag,
            // so later visits skip it.
            if (SimpleSingle<DataBase>.Instance.isShowTips_ZhenJia)
            {
                OnClickDesButton();
            }
            // TimerCount and ShowAwardProp wait with WaitForSeconds, which runs on scaled time, so
            // a timeScale of 1 lets them advance.
            Time.timeScale = 1;
        }

        /// <summary>
        /// 开始游戏
        /// </summary>
        void StarGame()
        {
            SimpleSingle<DataBase>.Instance.isShowTips_ZhenJia = false;
            // Records the highest level reached before the round is played, so merely starting a
            // level counts.
            if (PlayerBase.Instance.zhenJia_max_level < level)
            {
                PlayerBase.Instance.zhenJia_max_level = level;
            }
            transform.Find("StarGame").gameObject.SetActive(false);
            transform.Find("FightResult").gameObject.SetActive(false);
            //将牌全部翻转
            foreach (var item in cards)
            {
                // Resets every card to hidden and renames it, so only the card picked below
                // carries the special name.
                item.GetComponent<CardClick>().HiddenCard();
                item.name = "1";
            }
            //计算随机赢家
            var jijuBase = ReadDate.Instance.ZhenJiaBases.simple_zjwk[level - 1];
            transform.Find("BG/Level").GetComponent<Text>().text = jijuBase.name;
            string[] ps_id = jijuBase.psid.Split(',');
            ids.Clear();
            foreach (var item in ps_id)
            {
                // Config positions are one-based, so "3,7,12" becomes card indices 2, 6 and 11.
                ids.Add(int.Parse(item) - 1);
            }
            //赢家id
            winner_id = ids[Random.Range(0, ids.Count)];

            //随机一张图标
            var image = images[Random.Range(0, images.Count)];
            cards[winner_id].transform.Find("Icon").GetComponent<Image>().sprite = image;
            cards[winner_id].name = "假悟空";
            transform.Find("BG/Time").GetComponent<Text>().text = time.ToString();

            //将可选择的牌显示出来
            for (int i = 0; i < cards.Count; i++)
            {
                if (ids.Contains(i))
                {
                    // Only cards listed for this level are revealed and made clickable; the rest
                    // stay hidden and disabled.
                    cards[i].GetComponent<CardClick>().ShowCard();
                    cards[i].GetComponent<MyButton>().enabled = true;
                    cards[i].GetComponent<MyButton>().audioType = AudioType.Choice;

                    if (i == winner_id)
                    {
                        // The target card gets a different click sound from the other candidates.
                        cards[i].GetComponent<MyButton>().audioType = AudioType.Shengji;
                    }
                }
            }

            //开始倒计时
            StartCoroutine(nameof(TimerCount));
        }

        /// <summary>
        /// 点击牌
        /// </summary>
        /// <param name="go"></param>
        void ClickCardButton(GameObject go)
        {
            var id = go.GetComponent<CardClick>().Id;

            if (winner_id == id)
            {
                // Rewards are rolled for the level just cleared, before level is incremented.
                GetAward(level);
                level++;
                time += 10;
                foreach (var item in cards)
                {
                    item.GetComponent<CardClick>().HiddenCard();
                }
                // Stops the old countdown before StarGame starts a new one, so two timers never
                // count down together.
                StopCoroutine(nameof(TimerCount));
                // Thirty levels in all: clearing level 30 makes level 31 and ends in GameWon
                // instead of another round.
                if (level <= 30)
                    StarGame();
                else
                {
                    GameWon();
                }
            }
            else
            {
                GameLose();
            }

        }

        //倒计时
        IEnumerator TimerCount()
        {
            // Ticks once per second; when time reaches 0 the loop exits and the round is lost.
            while (time > 0)
            {
                yield return new WaitForSeconds(1);
                time--;
                transform.Find("BG/Time").GetComponent<Text>().text = time.ToString();
            }
            GameLose();
        }

        /// <summary>
        /// 玩法一的玩家失败
        /// </summary>
        void GameLose()
        {
            // Also called from the timer itself, so stopping it here covers a loss by a wrong
            // click.
            StopCoroutine(nameof(TimerCount));
            print("游戏失败");
            transform.Find("FightResult/ShiBai").gameObject.SetActive(true);
            transform.Find("FightResult/ShengLi").gameObject.SetActive(false);
            transform.Find("FightResult/star_1").gameObject.SetActive(false);
            transform.Find("FightResult/star_2").gameObject.SetActive(false);
            transform.Find("FightResult/star_3").gameObject.SetActive(false);
            // The failure view hides all three stars; the result panel lists the rewards collected
            // so far.
            transform.Find("FightResult").gameObject.SetActive(true);
            ShowAwards();
            AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>("Mp3/Effect/shibai"));
        }

        /// <summary>
        /// 获得胜利
        /// </summary>
        void GameWon()
        {
            print("游戏胜利");
            transform.Find("FightResult/ShiBai").gameObject.SetActive(false);
            transform.Find("FightResult/ShengLi").gameObject.SetActive(true);
            transform.Find("FightResult/star_1").gameObject.SetActive(true);
            transform.Find("FightResult/star_2").gameObject.SetActive(true);
            transform.Find("FightResult/star_3").gameObject.SetActive(true);
            transform.Find("FightResult").gameObject.SetActive(true);
            // A full win lights all three stars and shows the accumulated rewards.
            ShowAwards();
        }

        /// <summary>
        /// 展示奖励
        /// </summary>
        void ShowAwards()
        {
            List<AwardBase> awards = new List<AwardBase>();
            //获取道具
            foreach (var item in dic_awards)
            {
                // Builds a display award from the configured entry for each id, then overwrites
                // its value with the summed total from every cleared level.
                AwardBase awardBase = new AwardBase(ReadDate.Instance.AwardBases[item.Key]);
                awardBase.value = item.Value;
                awards.Add(awardBase);
            }

            StartCoroutine(ShowAwardProp(awards));
        }

        /// <summary>
        /// 退出游戏
        /// </summary>
        void ExitGame()
        {
            // Stores the destination scene in ReadDate and then loads the loading scene rather
            // than the main scene directly.
            ReadDate.Instance.sceneName = "02_Main";
            SceneManager.LoadScene("100Loading");
        }



        /// <summary>
        /// 获取奖励
        /// </summary>
        /// <param name="level"></param>
        void GetAward(int level)
        {
            var jijuBase = ReadDate.Instance.ZhenJiaBases.simple_zjwk[level - 1];
            List<AwardBase> jiangli = new List<AwardBase>();
            // award_id is a comma-separated list of keys into ReadDate.Instance.AwardBases.
            string[] ids = jijuBase.award_id.Split(',');
            foreach (var item in ids)
            {
                int id = int.Parse(item);
                // One unknown id reports a config error and abandons the whole level's rewards,
                // including any valid ids listed before it.
                if (!ReadDate.Instance.AwardBases.ContainsKey(id))
                {
                    SimpleSingle<ErrorMgr>.Instance.SendMes("奖励出错，请检查配置");
                    return;
                }
                AwardBase awardBase = ReadDate.Instance.AwardBases[id];
                jiangli.Add(awardBase);
            }
            // The configured list goes to the odds roll, not straight to the player.
            SendAwardWhitOdds(jiangli);
        }

        /// <summary>
        /// 将奖励加入总列表
        /// </summary>
        /// <param name="awards"></param>
        void AddAwardsInDic(List<AwardBase> awards)
        {
            foreach (var item in awards)
            {
                // Adds values for an id already won, so winning the same award on levels 2 and 5
                // shows one entry with the combined amount.
                if (dic_awards.ContainsKey(item.id))
                {
                    dic_awards[item.id] += item.value;
                }
                else
                {
                    dic_awards.Add(item.id, item.value);
                }
            }
        }

        /// <summary>
        /// Rolls every configured award independently and gives only the ones that pass.
        /// </summary>
        void SendAwardWhitOdds(List<AwardBase> awardBases)
        {
            if (awardBases.Count <= 0)
            {
                return;
            }
            List<AwardBase> list = new List<AwardBase>();
            foreach (var item in awardBases)
            {
                // Random.Range with ints excludes the upper bound, so num is 1 to 100; odds of 30
                // pass on 30 of the 100 outcomes, odds of 100 or more always pass and 0 never
                // does.
                int num = Random.Range(1, 101);
                if (item.odds >= num)
                {
                    list.Add(item);
                }
            }

            temp_awards = list;
            // Winners are credited to the player immediately and also added to the session totals
            // for the result screen.
            GiveAward(list);
            AddAwardsInDic(list);
        }

        /// <summary>
        /// 给予奖励
        /// </summary>
        /// <param name="awardBases"></param>
        void GiveAward(List<AwardBase> awardBases)
        {
            if (awardBases.Count <= 0)
            {
                return;
            }

            List<PropBase> props = new List<PropBase>();
            //获取道具
            foreach (var item in awardBases)
            {
                // Each award points to a prop through prop_id; the prop's id and the award's value
                // are what PlayerBase receives.
                PropBase prop = ReadDate.Instance.PropBases[item.prop_id];
                props.Add(prop);
                PlayerBase.Instance.AddProp(prop.id, item.value);
                print(prop.name + " 数量" + item.value);
            }

        }
        /// <summary>
        /// 展示奖励道具
        /// </summary>
        /// <param name="awards"></param>
        /// <returns></returns>
        IEnumerator ShowAwardProp(List<AwardBase> awards)
        {
            Transform trf = transform.Find("FightResult/awards");

            foreach (var item in awards)
            {
                // Position in the list picks the pooled icon; icons are created only when the pool
                // is shorter than the list.
                int index = awards.IndexOf(item);
                if (award_props.Count <= index)
                {
                    GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tips/award"), trf);
                    go.AddComponent<AwardInfo>();
                    award_props.Add(go);
                }
                award_props[index].SetActive(true);
                award_props[index].GetComponent<AwardInfo>().AwardBase = item;
                // Short delay between icons so the rewards appear one after another.
                yield return new WaitForSeconds(0.05f);
            }
            // Hides pooled icons left over from a longer earlier list.
            for (int i = awards.Count; i < award_props.Count; i++)
            {
                award_props[i].SetActive(false);
            }
            yield return null;
        }

        /// <summary>
        /// 点击玩法规则
        /// </summary>
        void OnClickDesButton()
        {
            print(level);
            var des = transform.Find("ShuoMing").gameObject;
            des.transform.Find("name").GetComponent<Text>().text = "真假悟空";
            Transform trf = des.transform.Find("Awards/Scroll View/Viewport/Content");
            // Lists the rewards configured for the current level, not those already won, and shows
            // them without rolling odds.
            ZhenJiaBase jijuBase = ReadDate.Instance.ZhenJiaBases.simple_zjwk[level - 1];
            List<AwardBase> jiangli = new List<AwardBase>();
            string[] ids = jijuBase.award_id.Split(',');
            foreach (var item in ids)
            {
                int id = int.Parse(item);
                // Unlike GetAward, this path has no ContainsKey check before the lookup.
                AwardBase awardBase = ReadDate.Instance.AwardBases[id];
                jiangli.Add(awardBase);
            }
            ShowAward(trf, jiangli);
            // Moving the panel to the last sibling draws it above the other UI under this object.
            des.transform.SetAsLastSibling();
            des.SetActive(true);
        }

        public void ShowAward(Transform trf,List<AwardBase> awards)
        {
            foreach (var item in awards)
            {
                int index = awards.IndexOf(item);
                if (award_props_des.Count <= index)
                {
                    GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Des_award"), trf);
                    go.AddComponent<AwardInfo>();
                    award_props_des.Add(go);
                }
                // Reparents on each call so a reused entry always lands under the container passed
                // in.
                award_props_des[index].transform.SetParent(trf);
                award_props_des[index].SetActive(true);
                award_props_des[index].GetComponent<AwardInfo>().AwardBase = item;
            }

            // Hides leftover entries from an earlier, longer list.
            for (int i = awards.Count; i < award_props_des.Count; i++)
            {
                award_props_des[i].SetActive(false);
            }
        }
    }
}

namespace WuDi
{
    /// <summary>
    /// 破旧立新管理
    /// </summary>
    public class GameMgr : MonoBehaviour
    {
        /// <summary>
        /// Scroll speed in local UI units per second; it grows by 10 with every obstacle spawned.
        /// </summary>
        private int speed = 200;
        /// <summary>
        /// Lane index from 0 to 2; starting at 1 puts the player in the middle lane.
        /// </summary>
        private int pos_id = 1;
        /// <summary>
        /// 地图
        /// </summary>
        public List<RectTransform> rTrfs;
        /// <summary>
        /// 障碍物
        /// </summary>
        private List<GameObject> obstacles = new List<GameObject>();

        /// <summary>
        /// Obstacles that have scrolled past y 900 and are free to be reused by the next spawn.
        /// </summary>
        private List<GameObject> outside_obstacle = new List<GameObject>();

        /// <summary>
        /// Distance scrolled since the last spawn; starting at 450 makes the first FixedUpdate
        /// spawn at once.
        /// </summary>
        private float timer = 450f;
        /// <summary>
        /// Set by Player on any trigger contact; nothing in this code clears it, so the run stays
        /// frozen after a hit.
        /// </summary>
        public bool isDie;
        /// <summary>
        /// 玩家位置
        /// </summary>
        public List<GameObject> player_pos;
        public GameObject obstacle_prefab;
        private void Awake()
        {
            // Caps rendering at 30 frames per second.
            Application.targetFrameRate = 30;
        }

        // Start is called before the first frame update
        private void Start()
        {
            MyButton left= transform.Find("left_button").gameObject.AddComponent<MyButton>();
            MyButton right = transform.Find("right_button").gameObject.AddComponent<MyButton>();

            left.onClick.AddListener(delegate {
                SetPlayerPos(-1);
            });

            right.onClick.AddListener(delegate {
                SetPlayerPos(1);
            });

            //退出按钮
            transform.Find("Option/Image/exit").gameObject.AddComponent<MyButton>().onClick.AddListener(ExitGame);
            //音乐按钮
            transform.Find("Option/Image/music").gameObject.AddComponent<MyButton>().onClick.AddListener(delegate {
                TipsMgr.Instance.ShowSheZhi();
            });
        }

        void ExitGame()
        {
            ReadDate.Instance.sceneName = "02_Main";
            SceneManager.LoadScene("100Loading");
        }
        /// <summary>
        /// 设置玩家位置
        /// </summary>
        void SetPlayerPos(int step)
        {
            if (isDie)
            {
                return;
            }
            this.pos_id += step;
            // Clamping keeps the index inside player_pos, so pressing left in lane 0 leaves the
            // player in lane 0.
            this.pos_id = Mathf.Clamp(this.pos_id, 0, 2);
            UpdatePlayerPos(this.pos_id);
        }

        /// <summary>
        /// Shows the player at one lane by leaving only that lane's object active.
        /// </summary>
        void UpdatePlayerPos(int id)
        {
            foreach (var item in player_pos)
            {
                item.SetActive(false);
            }
            player_pos[id].SetActive(true);
        }
        /// <summary>
        /// Time.deltaTime inside FixedUpdate gives the fixed step, so each tick advances by the
        /// same amount.
        /// </summary>
        private void FixedUpdate()
        {
            if (!isDie)
            {
                // Counts distance, not time: at speed 200, 450 units take 2.25 seconds, and the
                // gap shortens as speed rises.
                timer += Time.deltaTime * speed;
                foreach (var item in rTrfs)
                {
                    item.localPosition = new Vector2(item.localPosition.x, item.localPosition.y + Time.deltaTime * speed);
                    // Tiles are 1920 high and three are used: one passing 1920 jumps down by 5760
                    // to the back of the loop.
                    if (item.localPosition.y >= 1920)
                    {
                        item.localPosition = new Vector2(item.localPosition.x, item.localPosition.y - 1920 * 3);
                    }
                }
                //设置障碍物的位置
                foreach (var item in obstacles)
                {
                    var rTrf = item.GetComponent<RectTransform>();
                    rTrf.localPosition = new Vector2(rTrf.localPosition.x, rTrf.localPosition.y + Time.deltaTime * speed);
                    if (rTrf.localPosition.y > 900)
                    {
                        // The Contains check stops a row that stays above 900 from being queued
                        // again on every tick.
                        if (!outside_obstacle.Contains(item))
                        {
                            outside_obstacle.Add(item);
                        }
                    }
                }

                if (timer >= 450)
                {
                    // Subtracting instead of zeroing keeps the leftover distance, so spawn spacing
                    // doesn't drift.
                    timer -= 450;
                    speed += 10;
                    //生成障碍物
                    GameObject go;
                    if (outside_obstacle.Count <= 0)
                    {
                        // New rows are created only when none is free to reuse, so the pool grows
                        // to the number visible at once.
                        go = Instantiate(obstacle_prefab, GameObject.Find("Maps").transform);
                        obstacles.Add(go);
                    }
                    else
                    {
                        go = outside_obstacle[0];
                        // A reused row leaves the free list before it is moved back down to y
                        // -2000.
                        outside_obstacle.Remove(go);
                        print(go);
                    }
                    SetOobstaclesActive(go);
                }
            }
        }

        void SetOobstaclesActive(GameObject go)
        {
            // Moves the row below the screen and makes all three lanes solid before opening gaps.
            go.GetComponent<RectTransform>().localPosition = new Vector2(0, -2000);
            go.transform.Find("left").gameObject.SetActive(true);
            go.transform.Find("center").gameObject.SetActive(true);
            go.transform.Find("right").gameObject.SetActive(true);
            // One to three random picks that may repeat, so one, two or all three lanes open, and
            // at least one is always open.
            int times = Random.Range(1, 4);

            for (int i = 0; i < times; i++)
            {
                var random = Random.Range(0, 3);
                switch (random)
                {
                    case 0:
                        go.transform.Find("left").gameObject.SetActive(false);
                        break;
                    case 1:
                        go.transform.Find("center").gameObject.SetActive(false);
                        break;
                    case 2:
                        go.transform.Find("right").gameObject.SetActive(false);
                        break;
                }
            }
        }

    }

    public class Player : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Any trigger contact counts as a hit; the flag goes on the GameMgr attached to the object
        /// named Canvas.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            GameObject.Find("Canvas").GetComponent<GameMgr>().isDie = true;
        }
    }

}
