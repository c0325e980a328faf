/*
 * Holds the whole player save in one serializable object, reached through a static Instance that
 * is created on first access. That first access also spawns the tips UI, two persistent audio
 * sources handed to AudioMgr and, if none exists, the dialogue manager. A loaded save replaces the
 * instance through SetInstance, which rebuilds the props dictionary from the temp_props list.
 * Money and jewels are the props with ids 36 and 58, and their add, deduct and count helpers all
 * go through GetPropObject and AddProp. Unlocking copies config records from ReadDate into the
 * owned card and weapon lists.
 */
using System.Collections.Generic;
using System;
using AudioMgr;
using Dialogue;
using UnityEngine;

public enum LanguageType
{
    chs,
    enu
}

public enum PlayerNewHandsType
{
    Start,
    UseCard,
    End,
    No,
    isFinishNewHand_2,
    isFinishNewHand_3,
    isFinishNewHand_4,
    isFinishNewHand_6,
    isFinishNewHand_11,
    isFinishNewHand_12,
}

//玩家存储基类
[Serializable]
public class PlayerBase
{
    public const int xinMoMax = 100;
    private static PlayerBase instance;
    // 当前拥有的卡牌
    public List<CardBase> cardBases;

    // 武器列表
    public List<WeaponBase> weaponBases;
    //当前语言
    public LanguageType languageType;

    // 战术
    public TacticalBase card_tactical;

    // 副本列表
    public List<DungeonBase> dungeonBases;

    // 道具背包列表
    public List<PropBase> propBases;

    // 所有的任务的的列表
    public List<TaskBase> taskBases;


    // 任务列表是否初始化过了
    public bool isTaskInit;

    // 无尽试炼数据相关
    public EndlessBase endlessBase;

    // 没用 废弃
    // 富本关卡卡牌
    public List<CardBase> fuBenShowCard;

    // 没用 废弃
    // 副本战斗队伍
    public List<CardBase> fuBenCards;

    // 心魔的星数  5颗星
    public int xinMo_star;

    /*
     * 记录时间的变量
     */
    public int day;

    //是否加载音频
    public bool isLoadAudio = false;

    /// <summary>
    /// 道具列表
    /// </summary>
    public Dictionary<int, Prop> props;

    /// <summary>
    /// List form of props. SetInstance rebuilds the dictionary from it, and AddProp and UseProp
    /// update both collections together.
    /// </summary>
    public List<Prop> temp_props;

    //废弃 副本扫荡
    public int fuBenCount = 1;
    public int fuBenStars = 5;

    public bool music_1 = true;
    public bool music_2 = true;

    //离线卡牌的值
    public List<CardBase> offline_cards;

    //离线的装备值
    public List<WeaponBase> offline_weapons;

    public int offline_cards_count;
    public int offline_weapons_count;
    public int lixian_money;
    public int lixian_jewel;
    public long timer;


    //废除 修行次数
    public int zhenJia_count = 3;
    public int feiDao_count = 3;

    public int sginDay;
    public int sginDay_finish;
    public int sgin_id;

    public List<CounterpartBase> counterpartBases;


    public int p_level;

    //珍稀卡挑战最高层
    public int zhenJia_max_level;

    //飞刀游戏最高层
    public int feiDao_max_level;


    #region 新手引导

    /// <summary>
    /// 第一次进入房间
    /// </summary>
    public bool isFirstLoading;

    public PlayerNewHandsType playerNewHandsType;

    #endregion

    #region 21年9月15日

    /// <summary>
    /// 记录当前是否在心魔试炼
    /// </summary>
    public bool isAtXinMo;

    /// <summary>
    /// 当前使用的副本信息Id
    /// </summary>
    public int now_fuben_info_id;
    
    #endregion

    public static PlayerBase Instance
    {
        get
        {
            // The scene setup below runs only when no instance exists yet. If SetInstance runs
            // before Instance is ever read, instance is already set and the tips, audio and
            // dialogue objects are never created.
            if (instance == null)
            {
                instance = new PlayerBase();

                //tips
                GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tips/Tips"));

                // Background music source. It loops and survives scene loads, and AudioMgr keeps a
                // reference to it.
                GameObject Audio = new GameObject();
                Audio.AddComponent<AudioSource>();
                Audio.GetComponent<AudioSource>().loop = true;
                Audio.name = "audio";

                GameObject Audio_effect = new GameObject();
                Audio_effect.AddComponent<AudioSource>();
                Audio_effect.name = "audio_effect";
                
                AudioMgr.AudioMgr.Instance.audio_bgMusic = Audio.GetComponent<AudioSource>();
                AudioMgr.AudioMgr.Instance.Audio_effect = Audio_effect.GetComponent<AudioSource>();
                
                GameObject.DontDestroyOnLoad(Audio);
                GameObject.DontDestroyOnLoad(Audio_effect);


                // Spawns the dialogue manager prefab only when none exists, so later scenes do not
                // create a second one.
                if (DialogueMgr.Instance == null)
                {
                    GameObject.DontDestroyOnLoad(GameObject.Instantiate(
                            Resources.Load<GameObject>("Prefabs/UI/Dialogue/Dialogue_Mgr")
                        )
                    );
                }
            }

            return instance;
        }
    }

    #region 字符

    /// <summary>
    /// 提示 ID < 0 不是提示
    /// </summary>
    public int ShowText_id_tip = -1;

    #endregion

    /// <summary>
    /// 从存储信息改变玩家数据
    /// </summary>
    /// <param name="playerBase"></param>
    public void SetInstance(PlayerBase playerBase)
    {
        //同步信息
        for (int i = 0; i < playerBase.offline_cards.Count; i++)
        {
            // Replaces each offline card with the owned card that has the same id. Both lists then
            // point at the same object, so changes to an owned card show in offline_cards.
            CardBase offlineCard = playerBase.offline_cards[i];
            foreach (CardBase card in playerBase.cardBases)
            {
                if (offlineCard.id == card.id)
                {
                    playerBase.offline_cards[i] = card;
                }
            }
        }


        // props is rebuilt from temp_props on every load. If temp_props holds the same id twice,
        // the first entry goes into the dictionary and the later one stays only in the list.
        playerBase.props = new Dictionary<int, Prop>();
        for (int i = 0; i < playerBase.temp_props.Count; i++)
        {
            if (!playerBase.props.ContainsKey(playerBase.temp_props[i].id))
            {
                playerBase.props.Add(playerBase.temp_props[i].id, playerBase.temp_props[i]);
            }
        }

        // Swaps in the loaded object as the singleton. The objects created by the Instance getter
        // are left in place.
        instance = playerBase;
    }

    /// <summary>
    /// 增加金钱
    /// </summary>
    /// <param name="count"></param>
    public void AddMoney(int count)
    {
        // Money is kept as the prop with id 36. GetMoney and DeductMoney read the same id.
        int id_money = 36;

        Prop prop = GetPropObject(id_money);
        if (prop == null)
        {
            // The first gain creates the prop with this count. Later gains add to the existing
            // prop.
            AddProp(id_money, count);
            return;
        }
        prop.count += count;
    }

    /// <summary>
    /// 获得钱
    /// </summary>
    /// <returns></returns>
    public int GetMoney()
    {
        int id_money = 36;

        Prop prop = GetPropObject(id_money);
        if (prop != null)
        {
            return prop.count;
        }

        return 0;
    }

    /// <summary>
    /// 限时扣除钱
    /// </summary>
    /// <param name="count"></param>
    public bool DeductMoney(int count)
    {
        int id_money = 36;

        Prop prop = GetPropObject(id_money);
        // Deducts only when the full amount is available. For example, holding 100 and deducting
        // 150 returns false and keeps 100. Going down to exactly 0 keeps a prop with count 0 in
        // props.
        if (prop != null && prop.count >= count)
        {
            prop.count -= count;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 获得钻石数量
    /// </summary>
    /// <returns></returns>
    public int GetJewel()
    {
        // Jewels are kept as the prop with id 58, and AddJewel and DeductJewel use the same id.
        int id_jewel = 58;

        Prop prop = GetPropObject(id_jewel);
        if (prop != null)
        {
            return prop.count;
        }

        return 0;
    }

    /// <summary>
    /// 增加钻石
    /// </summary>
    /// <param name="count"></param> 
    public void AddJewel(int count)
    {
        int id_jewel = 58;

        Prop prop = GetPropObject(id_jewel);
        if (prop == null)
        {
            AddProp(id_jewel, count);
            return;
        }
        prop.count += count;
    }

    /// <summary>
    /// 限时扣除钻石
    /// </summary>
    /// <param name="count"></param>
    public bool DeductJewel(int count)
    {
        int id_jewel = 58;

        Prop prop = GetPropObject(id_jewel);
        // Same rule as DeductMoney: it returns false and changes nothing when the jewel prop is
        // missing or short.
        if (prop != null && prop.count >= count)
        {
            prop.count -= count;

            return true;
        }

        return false;
    }

    /// <summary>
    /// 临时保存
    /// </summary>
    public void Save()
    {
        // Hands this object to SaveDate. temp_props is what carries props into the save, since
        // SetInstance rebuilds the dictionary from it.
        SaveDate.Instence.SavePlayerDate(this);
        Debug.Log("存储数据");
    }


    /// <summary>
    /// 添加道具
    /// </summary>
    /// <param name="id"></param>
    /// <param name="num"></param>
    public void AddProp(int id, int num)
    {
        // An existing prop is increased in place. A new id gets one Prop object that is added to
        // both props and temp_props, so the two stay in step.
        if (props.ContainsKey(id))
        {
            props[id].count += num;
        }
        else
        {
            Prop prop = new Prop();
            prop.id = id;
            prop.count = num;

            props.Add(prop.id, prop);
            temp_props.Add(prop);
        }
    }

    /// <summary>
    /// 使用道具
    /// </summary>
    public void UseProp(int id, int num)
    {
        // Zero or negative amounts are ignored. An id not in props throws KeyNotFoundException
        // from the indexer.
        if (num <= 0)
            return;
        props[id].count -= num;
        // Removes the prop from both collections only when the count lands exactly on 0. A larger
        // num leaves a negative count in place.
        if (props[id].count == 0)
        {
            temp_props.Remove(props[id]);
            props.Remove(id);
        }
    }

    /// <summary>
    /// 通过id获得Prop
    /// </summary>
    /// <param name="id"></param>
    public Prop GetPropObject(int id)
    {
        if (props.ContainsKey(id))
        {
            return props[id];
        }

        return null;
    }

    /// <summary>
    /// Same lookup as GetPropObject, but it returns 0 for a missing id instead of null.
    /// </summary>
    public int GetPropCount(int id)
    {
        Prop prop = null;
        if (props.ContainsKey(id))
        {
            prop = props[id];
        }
        else
        {
            prop = null;
        }

        if (prop != null)
        {
            return prop.count;
        }

        return 0;
    }

    /// <summary>
    /// 解锁卡牌
    /// </summary>
    /// <param name="id"></param>
    public CardBase UnLockCard(int id)
    {
        bool hasCard = false;

        // A duplicate id only sends an error message. The materials are still checked below, but
        // no card is added.
        foreach (var item in this.cardBases)
        {
            if (item.id == id)
            {
                ErrorMgr.Instance.SendMes("有重复的卡牌");
                hasCard = true;
                break;
            }
        }

        Debug.Log("材料验证");
        // Uses the config card at position id - 1, so id must be between 1 and the length of
        // simple_card.
        CardBase cardBase = ReadDate.Instance.CardBases.simple_card[id - 1];
        string[] strs = cardBase.prop_ids.Split(',');
        bool havecard_debris = VerifyHaveProp(strs, cardBase.level);

        // Adds a copy only when the card is not owned and VerifyHaveProp passes, and it marks that
        // copy active. Nothing here consumes the props that were checked.
        if (!hasCard && havecard_debris)
        {
            CardBase card = new CardBase(ReadDate.Instance.CardBases.simple_card[id - 1]);
            cardBases.Add(card);
            card.isActive = true;
            return card;
        }

        return null;
    }

    /// <summary>
    /// 验证是否有卡片
    /// </summary>
    public bool VerifyHaveProp(string[] strs, int level)
    {
        int count = 0;
        for (int i = 0; i < strs.Length; i++)
        {
            // Reads the static instance rather than this, so it checks the current singleton's
            // props.
            Prop prop = instance.GetPropObject(int.Parse(strs[i]));

            int count_prop = 0;

            if (prop != null)
            {
                count_prop = prop.count;
            }

            // Each position has its own threshold: index 0 needs at least level, index 1 needs
            // level + 1, and index 2 needs level * 10000. For level 2, that is 2, 3 and 20000.
            switch (i)
            {
                case 0:
                {
                    if (count_prop >= level)
                    {
                        count++;
                    }
                }
                    break;
                case 1:
                {
                    if (count_prop >= level + 1)
                    {
                        count++;
                    }
                }
                    break;
                case 2:
                {
                    if (count_prop >= level * 10000)
                    {
                        count++;
                    }
                }
                    break;
            }
        }

        // An entry past index 2 never adds to count. With more than three ids the check therefore
        // always returns false.
        if (count >= strs.Length)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 解锁装备
    /// </summary>
    /// <param name="id"></param>
    public bool UnLockWeapon(int id)
    {
        bool hasWeapon = false;

        foreach (var item in this.weaponBases)
        {
            if (item.id == id)
            {
                hasWeapon = true;
                break;
            }
        }

        // Adds a copy of config weapon id - 1 when it is not owned yet, marks it active and
        // returns true. No prop check is made.
        if (!hasWeapon)
        {
            WeaponBase weapon = new WeaponBase(ReadDate.Instance.WeaponBases.simple_weapon[id - 1]);
            weapon.isActive = true;
            weaponBases.Add(weapon);
            string[] strs = weapon.prop_ids.Split(',');

            return true;
        }

        return false;
    }

    /// <summary>
    /// 检测卡片碎片是否足够
    /// </summary>
    public bool IsHaveCardDebris(CardBase cardBase)
    {
        string[] strs = cardBase.prop_ids.Split(',');

        // Fewer than three prop ids returns false before the second id is read.
        if (strs.Length < 3)
        {
            return false;
        }

        int id_card =int.Parse(strs[1]) ;

        // Checks only that the second id's prop exists, whatever its count.
        return this.GetPropObject(id_card) != null;
    }

    /// <summary>
    /// 检测技能碎片是否足够
    /// </summary>
    public bool IsHaveWeaPonDebris(WeaponBase weaponBase)
    {
        string[] strs = weaponBase.prop_ids.Split(',');
        // Reads the second id without a length check, so prop_ids with fewer than two entries
        // throws IndexOutOfRangeException.
        int id_debris = int.Parse(strs[1]);

        return this.GetPropObject(id_debris) != null;
    }

    /// <summary>
    /// 检测卡牌是否可以升级
    /// </summary>
    public bool IsCanUpCard(CardBase cardBase)
    {
        return false;
    }
}
