/*
 * Holds a single shared instance that loads game data tables from JSON text assets under
 * Resources/Table, each on the first read of its property, and then keeps them for every later
 * read. Most tables are kept as the wrapper type JsonUtility fills. Tactical, award, prop,
 * dialogue and xinmo rows are copied into dictionaries keyed by id for direct lookup. The class
 * also carries plain public fields that hold runtime state shared between scenes and screens, such
 * as the current dungeon, the window type and the flying-knife mode's player stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReadDate
{
    /// <summary>
    /// Created eagerly by the static initializer. Each table stays unloaded until its property is
    /// first read.
    /// </summary>
    private static ReadDate instance = new ReadDate();

    public static ReadDate Instance
    {
        get
        {
            return instance;
        }
    }

    private CardBases cardBases;

    public CardBases CardBases
    {
        get
        {
            // Loading is lazy, so the first read of each table pays the cost of Resources.Load and
            // JSON parsing.
            if (cardBases == null)
            {
                InitCardBase();
            }
            return cardBases;
        }      
    }
   

    /// <summary>
    /// Formations keyed by id. The table is filled from simple_tactical by InitTacticalDic on the
    /// first read.
    /// </summary>
    private Dictionary<int, TacticalBase> tacticalDic;
    public Dictionary<int, TacticalBase> TacticalDic
    {
        get
        {
            if (tacticalDic == null)
            {
                InitTacticalDic();
            }
            return tacticalDic;
        }
       
    }
        
    
    private FetterBases fetterBases;
    public FetterBases FetterBases
    {
        get
        {
            // The JSON's top-level fields must match the field names of FetterBases, because
            // JsonUtility ignores keys that do not match and leaves those fields at their
            // defaults.
            if (fetterBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_fetter").ToString();

                fetterBases = JsonUtility.FromJson<FetterBases>(json);
            }
            return fetterBases;
        }      
    }
    void InitCardBase()
    {
        string json = Resources.Load<TextAsset>("Table/simple_card").ToString();

        cardBases = JsonUtility.FromJson<CardBases>(json);
    }
    void InitTacticalDic()
    {
        Debug.Log("读取阵型数据");
        TacticalBases tacticalBases = JsonUtility.FromJson<TacticalBases>(Resources.Load<TextAsset>("Table/simple_tactical").ToString());
        tacticalDic = new Dictionary<int, TacticalBase>();
        foreach (TacticalBase tacticalBase in tacticalBases.simple_tactical)
        {
            // Dictionary.Add throws on a repeated id, so duplicate formation ids in the table stop
            // loading at that row.
            tacticalDic.Add(tacticalBase.id, tacticalBase);
        }
    }

    private WeaponBases weaponBases;

    public WeaponBases WeaponBases
    {
        get
        {
            if (weaponBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_weapon").ToString();

                weaponBases = JsonUtility.FromJson<WeaponBases>(json);
            }
            return weaponBases;
        }
    }

    private DungeonBases dungeonBases;

    public DungeonBases DungeonBases
    {
        get
        {
            if (dungeonBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_dungeon").ToString();

                dungeonBases = JsonUtility.FromJson<DungeonBases>(json);
            }
            return dungeonBases;
        }
    }

    private TaskBases taskBases;

    public TaskBases TaskBases
    {
        get
        {
            if (taskBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_task").ToString();

                taskBases = JsonUtility.FromJson<TaskBases>(json);
            }
            return taskBases;
        }
    }

    /// <summary>
    /// Award rows keyed by id. Award and dungeon screens look up reward ids from a dungeon's
    /// award_id list here.
    /// </summary>
    private Dictionary<int, AwardBase> awardBases;
    public Dictionary<int, AwardBase> AwardBases
    {
        get
        {
            if (awardBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_award").ToString();

                awardBases = new Dictionary<int, AwardBase>();

                AwardBases table = JsonUtility.FromJson<AwardBases>(json);

                foreach (var item in table.simple_award)
                {
                    // A repeated award id makes Add throw, so ids in simple_award must be unique.
                    awardBases.Add(item.id, item);
                }            
            }
            return awardBases;
        }
    }

    private BuffBases buffBases;
    public BuffBases BuffBases
    {
        get
        {
            if (buffBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_buff").ToString();

                buffBases = JsonUtility.FromJson<BuffBases>(json);
            }
            return buffBases;
        }
    }

    private LanguageBases languageBases;

    public LanguageBases LanguageBases
    {
        get
        {
            if (languageBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_language").ToString();

                languageBases = JsonUtility.FromJson<LanguageBases>(json);
            }
            return languageBases;
        }
    }

    /// <summary>
    /// Prop rows keyed by id. AwardInfo reads these to find the icon and type for a reward's
    /// prop_id.
    /// </summary>
    private Dictionary<int, PropBase> propBases;

    public Dictionary<int, PropBase> PropBases
    {
        get
        {
            if (propBases == null)
            {
                propBases = new Dictionary<int, PropBase>();

                PropBases table = JsonUtility.FromJson<PropBases>(Resources.Load<TextAsset>("Table/simple_prop").ToString());
                foreach (PropBase propBase in table.simple_prop)
                {
                    // Same rule as awards: a duplicate prop id throws and halts the load.
                    propBases.Add(propBase.id, propBase);
                }
            }
            return propBases;
        }
    }

    private LockGridBases lockGridBases;
    public LockGridBases LockGridBases
    {
        get
        {
            if (lockGridBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_lockgrid").ToString();

                lockGridBases = JsonUtility.FromJson<LockGridBases>(json);
            }
            return lockGridBases;
        }
    }

    private SginBases sginBases;

    public SginBases SginBases
    {
        get
        {
            if (sginBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_sgin").ToString();

                sginBases = JsonUtility.FromJson<SginBases>(json);
            }
            return sginBases;
        }
    }

    private CounterpartBases counterpartBases;

    public CounterpartBases CounterpartBases
    {
        get
        {
            if (counterpartBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_counterpart").ToString();

                counterpartBases = JsonUtility.FromJson<CounterpartBases>(json);
            }
            return counterpartBases;
        }
    }

    private ZhenJiaBases zhenJiaBases;

    public ZhenJiaBases ZhenJiaBases
    {
        get
        {
            if (zhenJiaBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_zjwk").ToString();

                zhenJiaBases = JsonUtility.FromJson<ZhenJiaBases>(json);
            }
            return zhenJiaBases;
        }
    }

    /// <summary>
    /// Plain state fields with no loading logic. Whatever code writes them decides their meaning,
    /// and they keep their values for as long as this single instance lives.
    /// </summary>
    public DungeonBase dungeonBase;

    public int currentTabCount;

    public int mapCount;

    public Vector2 currentTabContentHeight = Vector2.zero;

    public WindowType windowType;

    private Dictionary<int, DialogueBase> dialogueBases;
    /// <summary>
    /// Unlike the tables above, the dictionary is created empty first and filled whenever it is
    /// found empty.
    /// </summary>
    public Dictionary<int, DialogueBase> DialogueBases
    {
        get
        {
            if (dialogueBases == null)
            {
                dialogueBases = new Dictionary<int, DialogueBase>();
            }
            // Reloading is keyed on an empty dictionary rather than on null. An empty dialogue
            // table is therefore parsed again on every read.
            if (dialogueBases.Count <= 0)
            {
                DialogueBases table = JsonUtility.FromJson<DialogueBases>(Resources.Load<TextAsset>("Table/simple_dialogue").ToString());
                foreach (DialogueBase dialogueBase in table.simple_dialogue)
                {
                    // Repeated ids are skipped rather than thrown on, so the first row with an id
                    // wins.
                    if (!dialogueBases.ContainsKey(dialogueBase.id))
                    {
                        dialogueBases.Add(dialogueBase.id, dialogueBase);
                    }                 
                }

            }
            return dialogueBases;
        }
    }

    private Dictionary<int, XinMoBase> xinMoBases;
    public Dictionary<int, XinMoBase> XinMoBases
    {
        get
        {
            if (xinMoBases == null)
            {
                xinMoBases = new Dictionary<int, XinMoBase>();
            }
            // Same empty-check reload as the dialogue table, so a table with no rows is read again
            // on each access.
            if (xinMoBases.Count <= 0)
            {
                XinMoBases table = JsonUtility.FromJson<XinMoBases>(Resources.Load<TextAsset>("Table/simple_xinmo_award").ToString());
                foreach (XinMoBase xinMoBase in table.simple_xinmo_award)
                {
                    // The first row for each id is kept, and later rows with the same id are
                    // skipped.
                    if (!xinMoBases.ContainsKey(xinMoBase.id))
                    {
                        xinMoBases.Add(xinMoBase.id, xinMoBase);
                    }
                }

            }
            return xinMoBases;
        }
    }

    public bool maskIsTrue;

    private TipBases tipBases;

    public TipBases TipBases
    {
        get
        {
            if (tipBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_tip").ToString();

                tipBases = JsonUtility.FromJson<TipBases>(json);
            }
            return tipBases;
        }
    }

    private NaZhaNaoHaiBases naZhaNaoHaiBases;

    public NaZhaNaoHaiBases NaZhaNaoHaiBases
    {
        get
        {
            if (naZhaNaoHaiBases == null)
            {
                string json = Resources.Load<TextAsset>("Table/simple_nznh").ToString();

                naZhaNaoHaiBases = JsonUtility.FromJson<NaZhaNaoHaiBases>(json);
            }
            return naZhaNaoHaiBases;
        }
    }

    public int FeiDaoFuBenLevel;

    public int player_feidao_count;

    public int player_feidao_fuben_hp;

    public int player_feidao_fuben_att;

    /// <summary>
    /// Resets the flying-knife mode's player stats to their starting values: attack 2, hp 4, count
    /// 2 and stage 0. Anything carried over from an earlier run is lost.
    /// </summary>
    public void InitFeiDaoFuBenPlayer()
    {
        Debug.Log("初始化角色属性");
        player_feidao_fuben_att = 2;
        player_feidao_fuben_hp = 4;
        player_feidao_count = 2;
        FeiDaoFuBenLevel = 0;
    }
    /// <summary>
    /// Starts true, and only other code changes it.
    /// </summary>
    public bool isFirstInit = true;

    /// <summary>
    /// Starts at 1.
    /// </summary>
    public int time_speed = 1;

    public string sceneName = "";
}
