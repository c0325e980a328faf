/*
 * Builds the main menu scene from table data in ReadDate and the saved player state in PlayerBase.
 * The scene has a dungeon list with a hint panel, sign-in rows, tasks, fetter and card lists,
 * weapons, offline-income grids and the instance panels. Start runs Init first, so the new-day
 * resets to sweep flags and challenge counts happen before any list reads them; it then builds
 * each section in a fixed order. Button handlers change PlayerBase, refresh the affected UI, or
 * store the chosen target in ReadDate.sceneName and load "100Loading". The fields
 * click_dungeon_go, clickCard, counterpartBase and login_game_state carry a first click's choice
 * over to a later button or callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainManager : MonoBehaviour
{
    public List<GameObject> goInfo;
    private GameObject canvas;//场景画布
    /// <summary>
    /// Set by every card button created in LoadCard. It stays null until a card is clicked, and
    /// OnClickProp does nothing while it is null.
    /// </summary>
    private GameObject clickCard;//点中的卡
    public List<Toggle> toggles;
    private GameObject topMes;

    /// <summary>
    /// Every task row built in LoadTask is appended here in the order of PlayerBase.taskBases.
    /// </summary>
    public List<GameObject> taskGOs=new List<GameObject>();
    public GameObject downButton;

    private int count = 0;

    private GameObject propTip;


    private GameObject dungeon_Hint;
    /// <summary>
    /// Set in OnClickStart. The sweep and enter buttons read it, and they sit on the hint panel,
    /// which only opens through OnClickStart, so it is set by the time they are clicked.
    /// </summary>
    private GameObject click_dungeon_go;

    /// <summary>
    /// Written only through the CounterpartBase setter. GetTVCount returns early while it is null,
    /// so an ad reward refills no count until a counterpart has been assigned.
    /// </summary>
    private CounterpartBase counterpartBase;

    //副本相关

    public GameObject lixian_effect;

    public Camera _camera;

    private GameObject fuben;

    /// <summary>
    /// Write-only property; this class reads the value only in GetTVCount.
    /// </summary>
    public CounterpartBase CounterpartBase { set => counterpartBase = value; }

    public GameObject SaoDang_Mgr_prefab;

    public GameObject SaoDang_Awards_prefab;

    public GameObject SaoDang_Award_prefab;

    /// <summary>
    /// Index of the instance tab shown, kept in the range 0 to 4 by the wrap in OnClickAddFuBenId
    /// and OnClickRemoveFuBenId.
    /// </summary>
    private int now_fuben_info_id;

    /// <summary>
    /// Holds every GridInfo made by AddGrid, including the two empty grids, so the refresh loops
    /// reach placed and empty grids alike.
    /// </summary>
    private List<GridInfo> grids = new List<GridInfo>();//离线收益格子
    void Start()
    {
        Application.targetFrameRate = 30;
        ReadDate.Instance.windowType = WindowType.MainType;
        canvas = GameObject.Find("Canvas").gameObject;
        // Init must run before the lists are built. It resets isCanSaoDang and the three challenge
        // counts on a new day, and LoadDungeon and LoadFuBen then read those values.
        Init();
        topMes = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ZhuJieMian/TopMenu"), canvas.transform);
        // The level label shows how many dungeon records the save holds, not a stored level
        // number.
        topMes.transform.Find("Level").GetComponent<Text>().text = PlayerBase.Instance.dungeonBases.Count.ToString();
        topMes.transform.Find("Button").GetComponent<MyButton>().onClick.AddListener(OnClickSheZhi);
        GetPlayerData();
        LoadFuBen();
        LoadDungeon();
        // Copied after LoadFuBen, which has already shown the saved tab by passing
        // PlayerBase.now_fuben_info_id to ChangeFuBenMes directly.
        now_fuben_info_id = PlayerBase.Instance.now_fuben_info_id;
        LoadSgin();
        LoadTask();
        LoadCard();
        LoadWeapon();
        LoadOffLine();
    }

    //关卡列表（已通关的用玩家存档里的关卡）与关卡提示
    private void LoadDungeon()
    {
        // One hint panel is created and hidden here and reused for every dungeon; OnClickStart
        // fills it with the clicked dungeon each time.
        dungeon_Hint = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ZhuXian/dungeon_Hint"), canvas.transform);
        dungeon_Hint.transform.Find("bg/chuangguan").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickChuangGuan);
        dungeon_Hint.transform.Find("bg/saodang").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickSaoDang);
        // This mask closes the panel. OnClickStart adds it to guide_gos.
        dungeon_Hint.transform.Find("bg/Image").gameObject.AddComponent<MyButton>().onClick.AddListener(() => dungeon_Hint.SetActive(false));
        dungeon_Hint.SetActive(false);
        foreach (DungeonBase item in ReadDate.Instance.DungeonBases.simple_dungeon)
        {
            // The row's parent is found by joining "ZhuXian/Content/" and item.map, so each table
            // entry's map must match a child under that node.
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ZhuXian/dungeon"), canvas.transform.Find("ZhuXian/Content/" + item.map));
            go.name = item.id.ToString();
            // Starts from the table entry and switches to the saved record whose id matches.
            // Dungeons the player has records for therefore show saved progress and their
            // isCanSaoDang flag; the others show table defaults.
            DungeonBase dungeonBase = item;
            foreach (DungeonBase playerDungeon in PlayerBase.Instance.dungeonBases)
            {
                if (playerDungeon.id == item.id)
                {
                    dungeonBase = playerDungeon;
                    break;
                }
            }
            go.AddComponent<DungeonInfo>().DungeonBase = dungeonBase;
            // go is declared inside the loop body, so each lambda captures its own row and opens
            // its own dungeon.
            go.AddComponent<MyButton>().onClick.AddListener(() => OnClickStart(go));
        }
    }

    //扫荡：每天一次，按几率发放关卡奖励
    private void OnClickSaoDang()
    {
        // The flag is cleared right after the check, so a second sweep of the same dungeon that
        // day returns at once. Init sets the flag back on saved dungeons when the day changes.
        TipsMgr.Instance.ButtonMaskIsClick();
        DungeonBase dungeonBase = click_dungeon_go.GetComponent<DungeonInfo>().DungeonBase;
        if (!dungeonBase.isCanSaoDang)
        {
            return;
        }
        dungeonBase.isCanSaoDang = false;
        // The dungeon's award list is rolled entry by entry in SendAwardWhitOdds, and the winners
        // are granted through GiveAward.
        SendAwardWhitOdds(ToolsMgr.GetAwardBases(dungeonBase.award_id));
        // The changed record is passed again through the row's and the hint panel's setters.
        click_dungeon_go.GetComponent<DungeonInfo>().DungeonBase = dungeonBase;
        dungeon_Hint.GetComponent<DungeonHintInfo>().DungeonBase = dungeonBase;
        // The top bar is refreshed after the awards are granted, so props added by GiveAward are
        // reflected there.
        topMes.GetComponent<PlayerMesInfo>().UpdatePlayerMes();
    }

    //签到列表
    private void LoadSgin()
    {
        foreach (SginBase item in ReadDate.Instance.SginBases.simple_sgin)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/QianDao/sgin"), canvas.transform.Find("QianDao/Content"));
            go.name = item.id.ToString();
            // Entries with an id up to the saved sgin_id are marked finished. For example, sgin_id
            // 3 marks ids 1, 2 and 3 and leaves id 4 open. The flag is written onto the table
            // object itself.
            item.isFinish = item.id <= PlayerBase.Instance.sgin_id;
            go.AddComponent<SginInfo>().SginBase = item;
        }
    }

    //任务列表  第一次从初始任务填充
    private void LoadTask()
    {
        // Seeding happens once per save. The first load copies every table task flagged initial_id
        // into the player's list and sets isTaskInit, so later loads only rebuild rows from the
        // saved list.
        if (!PlayerBase.Instance.isTaskInit)
        {
            PlayerBase.Instance.isTaskInit = true;
            foreach (TaskBase item in ReadDate.Instance.TaskBases.simple_task)
            {
                if (item.initial_id)
                {
                    PlayerBase.Instance.taskBases.Add(item);
                }
            }
        }
        foreach (TaskBase item in PlayerBase.Instance.taskBases)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/RenWu/task"), canvas.transform.Find("RenWu/Content"));
            go.name = item.id.ToString();
            go.AddComponent<TaskInfo>().TaskBase = item;
            taskGOs.Add(go);
        }
    }

    //羁绊与卡牌列表
    private void LoadCard()
    {
        // Each fetter row gets one card child per id in Cards_id. The fetter is inactive while its
        // children are added and is switched on at the end.
        foreach (FetterBase item in ReadDate.Instance.FetterBases.simple_fetter)
        {
            GameObject fetter = Instantiate(Resources.Load<GameObject>("Prefabs/UI/YingXiong/fetter"), canvas.transform.Find("YingXiong/Content"));
            fetter.name = item.id.ToString();
            fetter.SetActive(false);
            fetter.AddComponent<FetterInfo>().FetterBase = item;
            foreach (int id in item.Cards_id)
            {
                GameObject card = Instantiate(Resources.Load<GameObject>("Prefabs/UI/YingXiong/card"), fetter.transform.Find("Cards"));
                card.name = id.ToString();
                // card is local to the inner loop, so each listener records its own card as
                // clickCard.
                card.AddComponent<MyButton>().onClick.AddListener(() => clickCard = card);
                card.AddComponent<CardInfo>().fetterGO = fetter;
                // The table is indexed with id - 1, so card id n must sit at position n - 1; id 1
                // reads element 0. GetCardBase swaps in the player's own record when the card is
                // owned.
                card.GetComponent<CardInfo>().CardBase = GetCardBase(ReadDate.Instance.CardBases.simple_card[id - 1]);
                // Every card across all fetters goes into cardMess for ChangeCardHint. The
                // per-fetter list in FetterInfo gives each card's position, which ChangeCardHint
                // turns into a column.
                cardMess.Add(card);
                fetter.GetComponent<FetterInfo>().CardMess.Add(card);
            }
            fetter.SetActive(true);
        }
        // Started after all fetters are built, so every card is in cardMess when the coroutine
        // reads positions.
        StartCoroutine(ChangeCardHint());
        for (int i = 1; i <= 3; i++)
        {
            // A C# for loop shares one i across iterations, so type is copied per pass; without
            // the copy, all three lambdas would pass 4. The three buttons are children named "1",
            // "2" and "3" under YingXiong/Props.
            int type = i;
            canvas.transform.Find("YingXiong/Props/" + i).gameObject.AddComponent<MyButton>().onClick.AddListener(() => OnClickProp(type));
        }
    }

    //武器列表
    private void LoadWeapon()
    {
        // Same lookup as the dungeon list: the saved weapon replaces the table entry when the ids
        // match, so owned weapons show the player's record.
        foreach (WeaponBase item in ReadDate.Instance.WeaponBases.simple_weapon)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/YingXiong/weapon"), canvas.transform.Find("WuQi/Content"));
            go.name = item.id.ToString();
            go.AddComponent<MyButton>();
            WeaponBase weaponBase = item;
            foreach (WeaponBase playerWeapon in PlayerBase.Instance.weaponBases)
            {
                if (playerWeapon.id == item.id)
                {
                    weaponBase = playerWeapon;
                    break;
                }
            }
            go.AddComponent<WeaponInfo>().WeaponBase = weaponBase;
        }
    }

    //离线收益：放置的卡牌与武器各一格（另有一个空格），未放置的可点击放入
    private void LoadOffLine()
    {
        // Grids for items already placed are built first, because only these should receive the
        // elapsed offline time below.
        foreach (CardBase item in PlayerBase.Instance.offline_cards)
        {
            AddGrid(item, null, true);
        }
        foreach (WeaponBase item in PlayerBase.Instance.offline_weapons)
        {
            AddGrid(null, item, false);
        }
        // Each placed grid receives the seconds since the saved timer, and the timer is then moved
        // to now. For example, timer 1000 and now 4600 pass 3600 seconds, and the next load counts
        // from 4600.
        long now = System.DateTimeOffset.Now.ToUnixTimeSeconds();
        foreach (GridInfo item in grids)
        {
            item.UpdateLoading(now - PlayerBase.Instance.timer);
        }
        PlayerBase.Instance.timer = now;
        // One empty grid per column is added after the time update, so it gets no elapsed time.
        AddGrid(null, null, true);
        AddGrid(null, null, false);
        // Owned cards whose id is not already among the placed cards get a clickable entry; the
        // weapon loop below does the same for weapons.
        foreach (CardBase item in PlayerBase.Instance.cardBases)
        {
            bool isOffLine = false;
            foreach (CardBase offline in PlayerBase.Instance.offline_cards)
            {
                if (offline.id == item.id)
                {
                    isOffLine = true;
                    break;
                }
            }
            if (!isOffLine)
            {
                AddOffLine(item, null);
            }
        }
        foreach (WeaponBase item in PlayerBase.Instance.weaponBases)
        {
            bool isOffLine = false;
            foreach (WeaponBase offline in PlayerBase.Instance.offline_weapons)
            {
                if (offline.id == item.id)
                {
                    isOffLine = true;
                    break;
                }
            }
            if (!isOffLine)
            {
                AddOffLine(null, item);
            }
        }
        // Grids are refreshed once all entries exist, so each grid's refresh runs with every grid
        // and entry already built.
        foreach (GridInfo item in grids)
        {
            item.UpdateMesWithHint();
        }
    }

    //离线收益格子  卡牌与武器都为空时是空格
    private void AddGrid(CardBase cardBase, WeaponBase weaponBase, bool isCard)
    {
        string path;
        // isCard alone picks the column, so an empty grid can go in either column.
        if (isCard)
        {
            path = "LiXian/Cards";
        }
        else
        {
            path = "LiXian/Weapons";
        }
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/LiXian/grid"), canvas.transform.Find(path));
        GridInfo gridInfo = go.AddComponent<GridInfo>();
        gridInfo.mainManager = this;
        gridInfo.IsCard = isCard;
        // Only the field matching the column is set, so an empty grid has a null CardBase or
        // WeaponBase.
        if (isCard)
        {
            gridInfo.CardBase = cardBase;
        }
        else
        {
            gridInfo.WeaponBase = weaponBase;
        }
        // The object is named only when an item is given: cardrole for a card, icon for a weapon.
        // Empty grids keep the instantiated name.
        if (cardBase != null || weaponBase != null)
        {
            if (isCard)
            {
                go.name = cardBase.cardrole;
            }
            else
            {
                go.name = weaponBase.icon;
            }
        }
        grids.Add(gridInfo);
    }

    //未放置的卡牌或武器  点击放入离线收益
    private void AddOffLine(CardBase cardBase, WeaponBase weaponBase)
    {
        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/LiXian/offline"), canvas.transform.Find("LiXian/OffLine"));
        // A non-null card wins. The weapon branch assumes weaponBase is set whenever cardBase is
        // null.
        if (cardBase != null)
        {
            go.AddComponent<OffLineInfo>().CardBase = cardBase;
            go.name = cardBase.cardrole;
        }
        else
        {
            go.AddComponent<OffLineInfo>().WeaponBase = weaponBase;
            go.name = weaponBase.icon;
        }
        // On click the item joins the player's offline list, a new grid is appended after the
        // empty ones, this entry is destroyed and all grids refresh. The new grid starts without
        // elapsed time, because LoadOffLine handed that out only at load.
        go.AddComponent<MyButton>().onClick.AddListener(() =>
        {
            if (cardBase != null)
            {
                PlayerBase.Instance.offline_cards.Add(cardBase);
            }
            else
            {
                PlayerBase.Instance.offline_weapons.Add(weaponBase);
            }
            AddGrid(cardBase, weaponBase, cardBase != null);
            Destroy(go);
            foreach (GridInfo item in grids)
            {
                item.UpdateMesWithHint();
            }
        });
    }

    private void OnClickSheZhi() {
        TipsMgr.Instance.ShowSheZhi();
    }

    public void OnClickFormationButton(){

        print("加载用户数据");
        // Looks up the scene object named "GameManager" and passes it the saved card_tactical.
        GameObject.Find("GameManager").GetComponent<GameManager>().GetPosList(PlayerBase.Instance.card_tactical);
        print(PlayerBase.Instance.cardBases.Count);
    }

    //获得玩家数据里面数据偏重于战斗
    private void GetPlayerData() {
        // Copies buff_ids from the table weapon with the same id onto each saved weapon. A saved
        // id missing from the table throws and stops Start before the lists are built.
        foreach (WeaponBase item in PlayerBase.Instance.weaponBases)
        {
            WeaponBase weaponBase = GetWeaponInfo(item.id);
            if (weaponBase == null) {
                throw new System.Exception("这里检测到未获得的武器");
            }
            item.buff_ids = weaponBase.buff_ids;
        }
    }

    //获取武器信息
    private WeaponBase GetWeaponInfo(int weapon_id) {
        // Linear search by id; returns null when no table weapon matches.
        foreach (WeaponBase item in ReadDate.Instance.WeaponBases.simple_weapon)
        {
            if (item.id == weapon_id) {
                return item;
            }
        }
        return null;
    }
    //获得数据里面武器与卡及其绑定
    private void SetCardWeapon() {
        // Pairs each owned weapon with the owned card whose id equals weapon.card_id. Cards that
        // already have buffBases are skipped, so running this again after a shop draw does not
        // equip a card twice.
        foreach (WeaponBase weapon in PlayerBase.Instance.weaponBases)
        {
            foreach (CardBase card in PlayerBase.Instance.cardBases)
            {
                if (weapon.card_id == card.id &&card.buffBases.Count<=0) {
                    SetWeaponInCard(card, weapon);
                }
            }
        }
    }

    //卡牌基础数据添加武器基础数据
    private void SetWeaponInCard(CardBase cardBase, WeaponBase weaponBase) {
        
        cardBase.SetWeaponBase(weaponBase);
    }


    public void OnClickStart(GameObject go)
    {
        TipsMgr.Instance.ButtonMaskIsClick();
        print("弹出关卡提示界面");
        // The close mask is added to guide_gos once; Contains stops repeated dungeon clicks from
        // adding it again.
        GameObject mask = dungeon_Hint.transform.Find("bg/Image").gameObject;
        if (!guide_gos.Contains(mask)) {
            guide_gos.Add(mask);
            print("添加关闭按钮");
        }
        
        click_dungeon_go = go;
        // The hint panel is filled with the clicked dungeon's record before it is shown.
        dungeon_Hint.GetComponent<DungeonHintInfo>().DungeonBase = go.GetComponent<DungeonInfo>().DungeonBase;
        dungeon_Hint.SetActive(true);
        // At guide stage isFinishNewHand_3 and at isFinishNewHand_11 the enter button is masked
        // with a prompt; at isFinishNewHand_6 the sweep button is.
        if (PlayerBase.Instance.playerNewHandsType == PlayerNewHandsType.isFinishNewHand_3)
        {
            TipsMgr.Instance.ShowButtonMask(dungeon_Hint.transform.Find("bg/chuangguan").gameObject, _camera, "点击进入关卡");
        }

        if (PlayerBase.Instance.playerNewHandsType == PlayerNewHandsType.isFinishNewHand_6)
        {
            TipsMgr.Instance.ShowButtonMask(dungeon_Hint.transform.Find("bg/saodang").gameObject, _camera, "点击扫荡");
        }

        if (PlayerBase.Instance.playerNewHandsType == PlayerNewHandsType.isFinishNewHand_11)
        {
            TipsMgr.Instance.ShowButtonMask(dungeon_Hint.transform.Find("bg/chuangguan").gameObject, _camera, "点击进入关卡");
        }

    }

    //去做什么事情的方法  先缓存当前点击的卡牌  在跳到准备界面  才是点击跳转的
    private void OnClickChuangGuan()
    {
        if (dungeon_Hint == null) {
            return;
        }
        //敌方卡牌选择准备完成
        ReadDate.Instance.dungeonBase = click_dungeon_go.GetComponent<DungeonInfo>().DungeonBase;
        // Stores the clicked dungeon's record and the anchoredPosition of the row's grandparent
        // RectTransform in ReadDate. The loading scene is then opened with the target "03_Fight"
        // left in sceneName, the same pattern every scene change in this class uses.
        ReadDate.Instance.currentTabContentHeight = click_dungeon_go.transform.parent.parent.gameObject.GetComponent<RectTransform>().anchoredPosition;
        ReadDate.Instance.sceneName = "03_Fight";
        SceneManager.LoadScene("100Loading");
    }

    private List<AwardBase> SendAwardWhitOdds(List<AwardBase> awardBases)
    {
        // Returns null for an empty input. Otherwise it returns the winners, which can be an empty
        // list.
        if (awardBases.Count <= 0)
        {
            return null;
        }
        List<AwardBase> awardBaseOK = new List<AwardBase>();
        foreach (AwardBase item in awardBases)
        {
            // The integer Random.Range excludes its upper bound, so the roll is 1 to 100. An entry
            // with odds 30 wins on rolls 1 to 30, which is 30 in 100; odds 100 always wins, and
            // odds 0 never does.
            int _odds = Random.Range(1, 101);
            if (item.odds >= _odds)
            {
                awardBaseOK.Add(item);
            }
        }
        GiveAward(awardBaseOK);
        return awardBaseOK;
    }
    //发放奖励
    private void GiveAward(List<AwardBase> awardBases)
    {
        if (awardBases.Count <= 0)
        {
            return;
        }

        //给予奖励
        List<PropBase> giveAwards = new List<PropBase>();
        foreach (AwardBase item in awardBases)
        {
            // PropBases is indexed by prop_id, and the player receives item.value of that prop.
            PropBase propBase = ReadDate.Instance.PropBases[item.prop_id];
            giveAwards.Add(propBase);
            PlayerBase.Instance.AddProp(propBase.id , item.value);
        }
    }

    

    //试练挑战
    public void OnClickShop()
    {
        // A draw costs 50. If the deduction fails, only a message is printed and the top bar is
        // refreshed.
        if (!PlayerBase.Instance.DeductMoney(50)) {
            print("金钱不足");
        }
        else {
            // TakeCard(1) returns an empty list when the drawn card is already owned, and the 50
            // is added back. AddRange with an empty list adds nothing.
            List<CardBase> cards = TakeCard(1);
            if (cards.Count == 0)
            {
                //抽到重复卡牌 退还金钱
                PlayerBase.Instance.AddMoney(50);
            }
            PlayerBase.Instance.cardBases.AddRange(cards);
            // Newly drawn cards are paired with owned weapons that point at them.
            SetCardWeapon();
        }
        topMes.GetComponent<PlayerMesInfo>().UpdatePlayerMes();
    }

    public void OnClickWeaponShop()
    {
        // Draws one weapon, with no charge here, and pairs it through SetCardWeapon; the top bar
        // is not refreshed.
        List<WeaponBase> weapons = TakeWeapon(1);
        PlayerBase.Instance.weaponBases.AddRange(weapons);
        SetCardWeapon();
        
    }


    //随机获得武器
    private List<WeaponBase> TakeWeapon(int takeWeaponCount)
    {
        List<WeaponBase> weapons = new List<WeaponBase>();
        // odds is fixed at 100 and the roll is 1 to 100, so the roll check passes every time.
        int odds = 100;
        for (int i = 0; i < takeWeaponCount; i++)
        {
            int _odds = Random.Range(1, 101);
            if (odds >= _odds)
            {

                int count = ReadDate.Instance.WeaponBases.simple_weapon.Count;
                // Picks a table weapon by uniform index in 0 to count - 1.
                WeaponBase newWeaponBase = ReadDate.Instance.WeaponBases.simple_weapon[Random.Range(0, count)];
                // A duplicate of this draw or of an owned weapon ends the whole loop, not just
                // this draw. For example, asking for 3 with a duplicate on the second draw returns
                // 1 weapon.
                bool isRepet = false;
                foreach (WeaponBase item in weapons)
                {
                    if (item.id == newWeaponBase.id)
                    {
                        isRepet = true;
                        break;
                    }
                }

                foreach (WeaponBase item in PlayerBase.Instance.weaponBases)
                {
                    if (item.id == newWeaponBase.id)
                    {
                        isRepet = true;
                        break;
                    }
                }
                if (isRepet)
                {
                    print("有重复装备");
                    break;
                }
                // A new WeaponBase is built from the table entry, and isActive is set on the new
                // object rather than on the table entry.
                newWeaponBase = new WeaponBase(newWeaponBase);
                newWeaponBase.isActive = true;
                weapons.Add(newWeaponBase);
            }
        }
        return weapons;
    }

    //随机获得卡牌
    private List<CardBase> TakeCard(int takeCardCount)
    {
        List<CardBase> cards = new List<CardBase>();
        int odds = 100;
        for (int i = 0; i < takeCardCount; i++)
        {
            int _odds = Random.Range(1, 101);
            if (odds >= _odds)
            {
                // Picks a table card by uniform index; the duplicate checks below work as in
                // TakeWeapon, breaking out of the loop on the first repeat.
                CardBase newCard= ReadDate.Instance.CardBases.simple_card[Random.Range(0, ReadDate.Instance.CardBases.simple_card.Count)];
                bool isRepet = false;
                foreach (CardBase item in cards)
                {
                    if (item.id == newCard.id)
                    {
                        isRepet = true;
                        break;
                    }
                }

                foreach (CardBase item in PlayerBase.Instance.cardBases)
                {
                    if (item.id == newCard.id)
                    {
                        isRepet = true;
                        break;
                    }
                }
                if (isRepet)
                {
                    print("有重复卡牌");
                    break;
                }
                // coding is the timestamp followed by the owned-card count, a dash and the draw
                // index; a player with 7 cards gets a value ending "7-0" on the first draw. It is
                // written onto the table entry before the new CardBase is built from it.
                newCard.coding = System.DateTime.Now.ToString("yyyMMddhhmmssfff") + PlayerBase.Instance.cardBases.Count + "-" + cards.Count;


                // The returned card is a new object built from the table entry, so isActive is set
                // on the copy.
                CardBase card = new CardBase(newCard);
                card.isActive = true;
                cards.Add(card);
            }
        }
        return cards;
    }

    private List<GameObject> cardMess=new List<GameObject>();
    /// <summary>
    /// Must hold at least 10 markers: indices 0 to 4 form one row and 5 to 9 the other, matched by
    /// column to a card's position within its fetter.
    /// </summary>
    public List<GameObject> Hints = new List<GameObject>();
    IEnumerator ChangeCardHint()
    {
        // Waits about one frame so the new layout has positions before any y value is read.
        yield return new WaitForSeconds(Time.deltaTime);

        // The y of Hints[0] and Hints[5] are the thresholds. Cards whose Hint child sits above
        // Hints[0] go to downCards, those below Hints[5] go to upCards, and cards in between are
        // ignored.
        float worldFir = Hints[0].transform.position.y;
        float worldLast = Hints[5].transform.position.y;
        List<GameObject> downCards = new List<GameObject>();
        List<GameObject> upCards = new List<GameObject>();
        foreach (var item in cardMess)
        {
            if (item.transform.Find("Hint").transform.position.y > worldFir)
            {
                downCards.Add(item);
            }
            else if (item.transform.Find("Hint").transform.position.y < worldLast)
            {
                upCards.Add(item);
            }
        }

        // Marker i shows when any card in downCards has an active Hint and a position within its
        // fetter that gives i modulo 5. A card at position 7 maps to column 2.
        for (int i = 0; i < 5; i++)
        {
            bool isShow = false;
            foreach (var item in downCards)
            {

                if ((item.GetComponent<CardInfo>().fetterGO.GetComponent<FetterInfo>().CardMess.IndexOf(item) % 5 == i % 5) && item.transform.Find("Hint").gameObject.activeSelf)
                {
                    isShow = true;
                    break;
                }
            }
            Hints[i].SetActive(isShow);
        }


        // Same rule for the other row: Hints[5] to Hints[9] follow upCards, with column i % 5.
        for (int i = 5; i < 10; i++)
        {
            bool isShow = false;
            foreach (var item in upCards)
            {
                if (item.GetComponent<CardInfo>().fetterGO.GetComponent<FetterInfo>().CardMess.IndexOf(item) % 5 == i % 5 && item.transform.Find("Hint").gameObject.activeSelf)
                {
                    isShow = true;
                    break;
                }

            }
            Hints[i].SetActive(isShow);
        }

        yield return null;
    }
    //更新并获取卡牌裡面的数据  传入卡牌类型
    private CardBase GetCardBase(CardBase cardBase)
    {
        // Every saved card visited gets isActive set before the id test, and the loop stops at a
        // match. The saved record is returned when owned; otherwise the table entry is returned.
        foreach (var item in PlayerBase.Instance.cardBases)
        {
            item.isActive = true;
            if (cardBase.id==item.id)
            {
                cardBase = item;
                break;
            }
        }
        return cardBase;
    }

    private List<GameObject> guide_gos=new List<GameObject>();
    /// <summary>
    /// One icon per counterpart, in list order. ChangeFuBenMes indexes this list with ids 0 to 4,
    /// so it needs at least five entries.
    /// </summary>
    private List<GameObject> fuben_gos=new List<GameObject>();
    /// <summary>
    /// 加载心魔副本信息
    /// </summary>
    private void LoadFuBen() {
        print("加载副本信息");
        // The instance root is switched on with its icon list hidden; the five panels are hidden
        // here and shown by ChangeFuBenMes.
        fuben = canvas.transform.Find("FuBen").gameObject;
        fuben.transform.Find("fubens").gameObject.SetActive(false);
        fuben.SetActive(true);

        //心魔副本相关数据
        GameObject starGame = fuben.transform.Find("Panel_XinMo/StarGame").gameObject;
        GameObject goStarGame = fuben.transform.Find("Panel_XinMo/GoStarGame").gameObject;
        GameObject getStarGame = fuben.transform.Find("Panel_XinMo/GetGoStarGame").gameObject;
        GameObject getResStarGame = fuben.transform.Find("Panel_XinMo/GetResStarGame").gameObject;
        // The start, fail-restart and restart buttons all begin a fresh run with level 0, while
        // GoStarGame continues from the saved endlessBase.level.
        starGame.GetComponent<MyButton>().onClick.AddListener(() => {
            OnClickstButton(0);
        });
        goStarGame.GetComponent<MyButton>().onClick.AddListener(() => {
            OnClickstButton(PlayerBase.Instance.endlessBase.level);
        });
        getStarGame.GetComponent<MyButton>().onClick.AddListener(() => {
            OnClickstButton(0);
        });
        getResStarGame.GetComponent<MyButton>().onClick.AddListener(() => {
            OnClickstButton(0);
        });
        // UpdateFuBenMes, called below, replaces this text with language string 1071.
        fuben.transform.Find("Panel_XinMo/Text").GetComponent<Text>().text = string.Format("历史最高记录：{0}关", PlayerBase.Instance.endlessBase.pastMaxLevel);

        fuben.transform.Find("Panel_XinMo").gameObject.SetActive(false);

        // Counterpart table entries 0, 1 and 2 name the three panels, so the table needs at least
        // three entries.
        fuben.transform.Find("Panel_XinMo/Image/Image/Text").GetComponent<Text>().text = ReadDate.Instance.CounterpartBases.simple_counterpart[0].name;

        // When the save has no counterparts, the table's collection is assigned to the player.
        if (PlayerBase.Instance.counterpartBases.Count <= 0)
        {
            PlayerBase.Instance.counterpartBases = ReadDate.Instance.CounterpartBases.simple_counterpart;
        }

        //生成副本图标
        GameObject newprefab = Resources.Load<GameObject>("Prefabs/UI/FuBen/fuben");
        // Each icon gets its counterpart and a reference back to this manager.
        foreach (CounterpartBase item in PlayerBase.Instance.counterpartBases)
        {
            GameObject new_fuben = Instantiate(newprefab, fuben.transform.Find("fubens"));
            fuben_gos.Add(new_fuben);
            new_fuben.AddComponent<FuBenInfo>().CounterpartBase = item;
            new_fuben.GetComponent<FuBenInfo>().MainManager = this;
        }


        //真假悟空相关数据
        fuben.transform.Find("Panel_ZhenJia").gameObject.SetActive(false);
        fuben.transform.Find("Panel_ZhenJia/Image/Image/Text").GetComponent<Text>().text = ReadDate.Instance.CounterpartBases.simple_counterpart[1].name;
        fuben.transform.Find("Panel_ZhenJia/Text").GetComponent<Text>().text = string.Format("历史最高记录：{0}关", PlayerBase.Instance.zhenJia_max_level);
        GameObject starZhenJia = fuben.transform.Find("Panel_ZhenJia/StarGame").gameObject;
       
        GameObject getGetStarCount = fuben.transform.Find("Panel_ZhenJia/GetStarCount").gameObject;
        // The ZhenJia start button runs StarXinMo, which checks and spends zhenJia_count.
        starZhenJia.GetComponent<MyButton>().onClick.AddListener(StarXinMo);
       
        getGetStarCount.GetComponent<MyButton>().onClick.AddListener(LookTvGetCount);

        //飞刀副本
        fuben.transform.Find("Panel_FeiDao").gameObject.SetActive(false);
        fuben.transform.Find("Panel_FeiDao/Image/Image/Text").GetComponent<Text>().text = ReadDate.Instance.CounterpartBases.simple_counterpart[2].name;
        fuben.transform.Find("Panel_FeiDao/Text").GetComponent<Text>().text = string.Format("历史最高记录：{0}关", PlayerBase.Instance.feiDao_max_level);
        GameObject starFeiDao = fuben.transform.Find("Panel_FeiDao/StarGame").gameObject;
      
        GameObject getStarCount = fuben.transform.Find("Panel_FeiDao/GetStarCount").gameObject;
        // Refuses with a message when no FeiDao challenges are left; otherwise it spends one and
        // loads "11_NaoHai".
        starFeiDao.GetComponent<MyButton>().onClick.AddListener(() =>
        {
            if (PlayerBase.Instance.feiDao_count <= 0) {
                TipsMgr.Instance.SendErrorMes("副本挑战次数不足");
                return;
            }
            PlayerBase.Instance.feiDao_count-=1;
            ReadDate.Instance.sceneName = "11_NaoHai";
            SceneManager.LoadScene("100Loading");
        });
        getStarCount.GetComponent<MyButton>().onClick.AddListener(LookTvGetCount);


        // The panel state is refreshed before the saved tab is shown.
        UpdateFuBenMes();
        ChangeFuBenMes(PlayerBase.Instance.now_fuben_info_id);

        print(PlayerBase.Instance.now_fuben_info_id);

        AudioMgr.AudioMgr.Instance.PlayAudioWithMusic(Resources.Load<AudioClip>("Mp3/zhuxian"));
    }

    /// <summary>
    /// Set when a fresh run is refused for lack of challenges; LookTV clears it and retries the run
    /// after the ad reward.
    /// </summary>
    private bool login_game_state;
    /// <summary>
    /// 看电视补充挑战次数
    /// </summary>
    private void WaiteLookTV() {
        // Stays true until the ad callback runs, so LookTvGetCount shows a wait message instead of
        // requesting a second ad.
        isTVShow = true;

        TipsMgr.Instance.adController.LoadRewardAd(new CallBack(LookTV));
    }

    private bool isTVShow = false;
    private void LookTV() {
        
        // Ad callback: it refills the count, then restarts the run that was refused when one is
        // pending.
        isTVShow=false;
        GetTVCount();
        if (login_game_state) {
            login_game_state = false;
            
            OnClickstButton(0);
        }
    }

    //获得电视次数
    private void GetTVCount() {

        if (counterpartBase == null) {
            return;
        }
        // Refills the selected counterpart to its daycount. Ids 1, 2 and 3 also refill fuBenCount,
        // zhenJia_count or feiDao_count; other ids change only the counterpart's own count.
        counterpartBase.count = counterpartBase.daycount;
        switch (counterpartBase.id)
        {
            case 1:
                PlayerBase.Instance.fuBenCount = counterpartBase.daycount;
                break;
            case 2:
                PlayerBase.Instance.zhenJia_count = counterpartBase.daycount;
                break;
            case 3:
                PlayerBase.Instance.feiDao_count = counterpartBase.daycount;
                break;
            default:
                break;
        }
        UpdateFuBenMes();
    }

    /// <summary>
    /// 观看电视谈广告领取次数
    /// </summary>
    private void LookTvGetCount() {
        // Requests an ad only when none is pending.
        if (!isTVShow)
        {
            WaiteLookTV();
            return;
        }


        TipsMgr.Instance.SendErrorMes("广告加载中,请稍等");
    }

    private void StarXinMo(){
        // Gated on zhenJia_count: it sets the ZhenJia tip flag, spends one challenge and loads
        // "10_ZhenJia".
        if (PlayerBase.Instance.zhenJia_count <= 0) {
            TipsMgr.Instance.SendErrorMes("副本挑战次数不足");
            return;
        }
        SimpleSingle<DataBase>.Instance.isShowTips_ZhenJia = true;
        PlayerBase.Instance.zhenJia_count -= 1;
        ReadDate.Instance.sceneName = "10_ZhenJia";
        SceneManager.LoadScene("100Loading");
    }
    private void OnClickstButton(int level){
        // Levels at or above xinMoMax are refused with a message.
        if (level >= PlayerBase.xinMoMax)
        {
            SimpleSingle<ErrorMgr>.Instance.SendMes("副本已通关，请重新挑战");
            return;
        }


        // Level 0 starts a fresh run. It needs fuBenCount; when none is left, an ad is requested
        // and the run is retried from LookTV.
        if (level == 0)
        {
            if (PlayerBase.Instance.fuBenCount <= 0)
            {
                //没有次数观看电视
                LookTvGetCount();
                login_game_state = true;
                return;
            }

            // A fresh run clears the run's cards, resets the stars, sets the pass count to 1 and
            // endlessBase.level to 1, and spends one challenge.
            PlayerBase.Instance.fuBenCards.Clear();
            SimpleSingle<DataBase>.Instance.isShowTips_XinMo = true;
            PlayerBase.Instance.fuBenStars = PlayerFuBenBase.Instance.fuBenStar_None;
            PlayerFuBenBase.Instance.PassFuBenCount = 1;

            //状态变为刚刚过关的状态
            PlayerBase.Instance.endlessBase.level = 1;
            PlayerBase.Instance.fuBenCount -= 1;
        }
        else
        {
            
            
            // Continuing passes the saved level through as the pass count without spending a
            // challenge.
            PlayerFuBenBase.Instance.PassFuBenCount =  level;
        }
        // Both paths clear isFail and load "04_FightFuBen".
        ReadDate.Instance.windowType = WindowType.FightFuBenType;
        PlayerBase.Instance.endlessBase.isFail = false;
        ReadDate.Instance.sceneName = "04_FightFuBen";
        SceneManager.LoadScene("100Loading");
    }

    //更新副本信息数据
    public void UpdateFuBenMes(){
        print("更新心魔副本数据");
        GameObject fu_ben = canvas.transform.Find("FuBen").gameObject;
        GameObject starGame = fu_ben.transform.Find("Panel_XinMo/StarGame").gameObject;
        GameObject goStarGame = fu_ben.transform.Find("Panel_XinMo/GoStarGame").gameObject;
        GameObject getStarGame = fu_ben.transform.Find("Panel_XinMo/GetGoStarGame").gameObject;
        GameObject getResStarGame = fu_ben.transform.Find("Panel_XinMo/GetResStarGame").gameObject;

        // Language string 1072 is formatted with the current run level.
        goStarGame.transform.Find("nowPass").GetComponent<Text>().text =string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(1072), PlayerBase.Instance.endlessBase.level);

        print("是否失败" + PlayerBase.Instance.endlessBase.isFail);
        // Three button states. Before the first run only StarGame shows. After a run that did not
        // fail, GoStarGame and GetResStarGame show. After a failure only GetGoStarGame shows.
        if (!PlayerBase.Instance.endlessBase.isNotFirst)
        {
            starGame.SetActive(true);
            goStarGame.SetActive(false);
            getStarGame.SetActive(false);
            getResStarGame.SetActive(false);
            
        }
        else
        {
            starGame.SetActive(false);
            goStarGame.SetActive(true);
            getStarGame.SetActive(false);
            getResStarGame.SetActive(true);
            if (PlayerBase.Instance.endlessBase.isFail)
            {
                starGame.SetActive(false);
                goStarGame.SetActive(false);
                getStarGame.SetActive(true);
                getResStarGame.SetActive(false);
            }
        }

        
        fu_ben.transform.Find("Panel_XinMo/Text").GetComponent<Text>().text = 
            string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(1071), PlayerBase.Instance.endlessBase.pastMaxLevel);

        print("更新真假悟空数据");
        // With no ZhenJia challenges left, the start button is hidden and the ad button shown;
        // otherwise the record and remaining count are shown.
        if (PlayerBase.Instance.zhenJia_count <= 0) {
            fu_ben.transform.Find("Panel_ZhenJia/StarGame").gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_ZhenJia/GetStarCount").gameObject.SetActive(true);
        }
        else {
            int levle_level = PlayerBase.Instance.endlessBase.pastMaxLevel;
            fu_ben.transform.Find("Panel_ZhenJia/Text").GetComponent<Text>().text = string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(1071), PlayerBase.Instance.zhenJia_max_level);
            fu_ben.transform.Find("Panel_ZhenJia/Text").GetComponent<Text>().gameObject.SetActive(true);
            fu_ben.transform.Find("Panel_ZhenJia/StarGame").gameObject.SetActive(true);
            fu_ben.transform.Find("Panel_ZhenJia/StarGame/count").GetComponent<Text>().text = string.Format("还剩{0}次挑战机会", PlayerBase.Instance.zhenJia_count);
            fu_ben.transform.Find("Panel_ZhenJia/StarGame/count").GetComponent<Text>().gameObject.SetActive(true);
            fu_ben.transform.Find("Panel_ZhenJia/GetStarCount").gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_ZhenJia/Text_hint").gameObject.SetActive(false);

        }

       

        // FeiDao opens only once pastMaxLevel reaches xinMoMax. Below that the hint text shows and
        // both the start and ad buttons are hidden. When unlocked with zero challenges, the start
        // button still shows and its click reports the shortfall.
        if (PlayerBase.Instance.endlessBase.pastMaxLevel >= PlayerBase.xinMoMax)
        {

            fu_ben.transform.Find("Panel_FeiDao/StarGame").gameObject.SetActive(true);
            fu_ben.transform.Find("Panel_FeiDao/GetStarCount").gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_FeiDao/StarGame/count").GetComponent<Text>().text = string.Format("还剩{0}次挑战机会", PlayerBase.Instance.feiDao_count);
            fu_ben.transform.Find("Panel_FeiDao/StarGame/count").GetComponent<Text>().gameObject.SetActive(true);
            fu_ben.transform.Find("Panel_FeiDao/Text_hint").GetComponent<Text>().gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_FeiDao/Text").gameObject.SetActive(true);
            
        }
        else
        {
            fu_ben.transform.Find("Panel_FeiDao/Text").gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_FeiDao/StarGame").gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_FeiDao/StarGame/count").GetComponent<Text>().text = string.Format("还剩{0}次挑战机会", PlayerBase.Instance.feiDao_count);
            fu_ben.transform.Find("Panel_FeiDao/StarGame/count").GetComponent<Text>().gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_FeiDao/GetStarCount").gameObject.SetActive(false);
            fu_ben.transform.Find("Panel_FeiDao/Text_hint").GetComponent<Text>().gameObject.SetActive(true);
        }
    }

    public void OnClickAddFuBenId(){
        print("切换副本标签+");
        // Wraps from 4 to 0: 4 + 1 = 5 becomes 0.
        now_fuben_info_id += 1;
        now_fuben_info_id = now_fuben_info_id > 4 ? 0 : now_fuben_info_id;
        ChangeFuBenMes(now_fuben_info_id);
    }

    public void OnClickRemoveFuBenId()
    {
        print("切换副本标签-");
        // Wraps from 0 to 4: 0 - 1 = -1 becomes 4.
        now_fuben_info_id -= 1;
        now_fuben_info_id = now_fuben_info_id < 0 ? 4 : now_fuben_info_id;
        ChangeFuBenMes(now_fuben_info_id);
    }

    private void ChangeFuBenMes(int id){
        
        // Saves the tab index to PlayerBase so the next load reopens it. It then hides all five
        // panels, notifies the matching icon and shows only the panel for id.
        PlayerBase.Instance.now_fuben_info_id = id;
        fuben.transform.Find("Panel_XinMo").gameObject.SetActive(false);
        fuben.transform.Find("Panel_ZhenJia").gameObject.SetActive(false);
        fuben.transform.Find("Panel_FeiDao").gameObject.SetActive(false);
        fuben.transform.Find("Panel_WuDiDong").gameObject.SetActive(false);
        fuben.transform.Find("Panel_ZhongShen").gameObject.SetActive(false);
        fuben_gos[id].GetComponent<FuBenInfo>().OnClickFuBenInXinMo();
        switch (id)
        {
            case 0:
                //心魔
                fuben.transform.Find("Panel_XinMo").gameObject.SetActive(true);
                break;
            case 1:
                //真假悟空
                fuben.transform.Find("Panel_ZhenJia").gameObject.SetActive(true);
                break;
            case 2:
                //飞刀
                fuben.transform.Find("Panel_FeiDao").gameObject.SetActive(true);
                break;
            case 3:
                //无底洞
                fuben.transform.Find("Panel_WuDiDong").gameObject.SetActive(true);
                break;
            case 4:
                //终身
                fuben.transform.Find("Panel_ZhongShen").gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }
    private void OnClickProp(int  type)
    {
        // Nothing happens until a card has been clicked.
        if (clickCard == null)
        {
            return;
        }
        CardBase cardBase = clickCard.GetComponent<CardInfo>().cardBase;
        // prop_ids is a comma list, and buttons 1 to 3 pick its first to third entry. "12,40,7"
        // with type 2 shows PropBases[40]. Type 3 needs three entries in the list.
        if (cardBase.prop_ids != "")
        {
            string[] props = cardBase.prop_ids.Split(',');

            
            PropBase propBase = null;
            switch (type)
            {
                case 1:
                    propBase = ReadDate.Instance.PropBases[int.Parse(props[0])];
                    break;
                case 2:
                    propBase = ReadDate.Instance.PropBases[int.Parse(props[1])];
                    break;
                case 3:
                    propBase = ReadDate.Instance.PropBases[int.Parse(props[2])];
                    break;
                default:
                    break;
            }
            if (propBase == null)
            {
                if (propTip != null)
                {
                    propTip.SetActive(false);
                }
            }
            else {
                // The tip is created on first use and reused after that.
                if (propTip == null)
                {
                    propTip = Instantiate(Resources.Load<GameObject>("Prefabs/UI/YingXiong/PropTips"), canvas.transform);
                }

                // Hidden while its texts and icon are filled, then shown at the end.
                propTip.SetActive(false);
                propTip.transform.Find("Image/Icon/Name").GetComponent<Text>().text = propBase.name;
                propTip.transform.Find("Image/Des").GetComponent<Text>().text = propBase.des;
 
                
                //道具图标
                string url = "Images/Cards/";
                // Elixir and currency icons load from Images/Props/; debris and any other type
                // keep Images/Cards/.
                switch (propBase.type)
                {
                    case PropType.elixir:
                        url = "Images/Props/";
                        break;

                    case PropType.currency:
                        url = "Images/Props/";
                        break;
                    case PropType.debris:
                        break;
                    default:

                        break;
                }
                Sprite iconImage = Resources.Load<Sprite>(url + propBase.image);
                propTip.transform.Find("Image/Icon").GetComponent<Image>().sprite = iconImage;
                propTip.SetActive(true);
            }
        }
    }

    //初始化器
    private void Init()
    {
        count = 0;
        //玩家签到
        PlayerBase.Instance.sginDay = ToolsMgr.GetDay();
        // Runs on the first load of a new day. It re-enables sweeping on saved dungeons and
        // refills the three challenge counts from the daycount of counterpart table entries 0, 1
        // and 2.
        if (PlayerBase.Instance.day != ToolsMgr.GetDay())
        {
            PlayerBase.Instance.day = ToolsMgr.GetDay();
            foreach (var item in PlayerBase.Instance.dungeonBases)
            {
                item.isCanSaoDang = true;
            }
            PlayerBase.Instance.fuBenCount = ReadDate.Instance.CounterpartBases.simple_counterpart[0].daycount;
            PlayerBase.Instance.zhenJia_count = ReadDate.Instance.CounterpartBases.simple_counterpart[1].daycount;
            PlayerBase.Instance.feiDao_count = ReadDate.Instance.CounterpartBases.simple_counterpart[2].daycount;
        }

       
    }

    /// <summary>
    /// Returns the top menu created in Start; topMes is null until Start has run.
    /// </summary>
    public Transform GetTopGoTrf()
    {
        return topMes.transform;
    }
}
