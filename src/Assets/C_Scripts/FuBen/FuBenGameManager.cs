/*
 * Runs one FuBen battle scene: it rebuilds the player's lineup from saved cards and lets the
 * player spend stars to draw, place, merge and move cards on a 15-slot board made of five layers
 * of three. It then plays an automated, slot-by-slot fight against generated enemy cards until the
 * Hp of either side's Player reaches zero. Three structures must stay in step: pos_list (card id
 * per slot), cardInLineUp (placed card objects, each tagged with its slot through IndexOfId) and
 * PlayerFuBenBase.Instance.cards (one CardBase per slot). The placing, swapping and unloading
 * methods update all three, and most of them then rerun UpdateCardInLineAttribute to recompute
 * fetter bonuses. Start must run first, because it fills pos_list, loads the prefabs and builds
 * the enemy side before the start button launches PlayGameInCard; the win and lose paths copy
 * state back into PlayerBase and save it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Auto;
using AudioMgr;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class FuBenGameManager : MonoBehaviour
{
    /// <summary>
    /// Distance per second that an attacking card travels in CardMoveAndHit, scaled by
    /// Time.deltaTime inside Vector3.MoveTowards.
    /// </summary>
    int speed = 8000;

    /// <summary>
    /// Five layers of layerSize slots make up the 15 board slots that the loops below hard-code.
    /// </summary>
    int layerCount = 5;

    /// <summary>
    /// Slots per layer: slot i belongs to layer i / 3, so slot 7 sits in layer 2 together with
    /// slots 6 and 8. FindCard, FindTarget and the enemy shifting only look inside one layer, and i
    /// % 3 == 2 marks the third slot of a layer, which is where enemy cards spawn.
    /// </summary>
    int layerSize = 3;

    /// <summary>
    ///  要放置的怪物位置
    /// </summary>
    public List<Transform> enemyTrfs;

    /// <summary>
    ///  自己的移动位置
    /// </summary>
    public List<Transform> selfTrfs;

    public Transform myTrfF, enemyTrfF;

    /// <summary>
    /// Pool of shop card objects, reused by index in UpdateShowCard and grown only when a draw has
    /// more cards than the pool holds.
    /// </summary>
    public List<GameObject> cards = new List<GameObject>();

    /// <summary>
    /// Card objects currently placed on the board. List order is not slot order, so the slot of
    /// each object is read from its CardDragInLineUp.IndexOfId.
    /// </summary>
    public List<GameObject> cardInLineUp = new List<GameObject>();

    /// <summary>
    /// Fifteen entries holding the card id in each slot, where 0 means the slot is empty. Start
    /// also hands this list to PlayerFuBenBase.Instance.pos_list.
    /// </summary>
    private List<int> pos_list = new List<int>();

    /// <summary>
    /// Enemy slot markers: nonzero means occupied. They are filled once in UpdateCardWithAll and
    /// then shifted and cleared by UpdateCardWithEnemy between rounds.
    /// </summary>
    private List<int> enemy_list = new List<int>();

    /// <summary>
    /// player and enemy are the Canvas/Player and Canvas/Enemy objects found in StartGame. effect
    /// is the single damage effect reused for every hit, and cardShow and cardShowTemp are the shop
    /// and lineup card prefabs.
    /// </summary>
    private GameObject player, enemy, effect, cardShow, cardShowTemp;

    public List<GameObject> enemy_card;

    public List<GameObject> self_card;

    private GameObject canvas;

    private Transform cardTrfF;

    /// <summary>
    /// Result panel; GetVictory rewrites its button text and toggles its win and lose children
    /// before showing it.
    /// </summary>
    public GameObject fightResult;

    /// <summary>
    /// Star counter UI. Flying stars home in on its Image child, and its Text child shows
    /// PlayerFuBenBase.Instance.FuBenStar.
    /// </summary>
    private GameObject fuBenStar;

    /// <summary>
    /// Stars still in flight. MoveStar removes each one as it arrives and credits one star for it.
    /// </summary>
    private List<GameObject> stars = new List<GameObject>();

    /// <summary>
    /// Fetter hint objects under buffs_pos. They are all hidden at the start of each
    /// UpdateCardInLineAttribute, and UpdateCardFetter shows again the ones whose fetter is still
    /// active.
    /// </summary>
    private List<GameObject> buff = new List<GameObject>();

    /// <summary>
    /// Pooled reward entries under the result panel's awards child, reused by index in
    /// ShowAwardProp.
    /// </summary>
    private List<GameObject> award_props = new List<GameObject>();

    private GameObject starGO;

    private Transform effectPos;

    /// <summary>
    /// Container for fetter hints, created the first time any fetter becomes active.
    /// </summary>
    private GameObject buffs_pos;

    /// <summary>
    /// Popup naming a fetter that has just become active; DelayBuffHint hides it 0.8 seconds after
    /// each UpdateCardFetter call.
    /// </summary>
    private GameObject buff_Hint;

    /// <summary>
    /// True only while a press that began on Button_star is held down; while it is set,
    /// SpecialButton adds frame time to ShowBuyButtonTimer.
    /// </summary>
    private bool isStarTimerShowBuy;

    /// <summary>
    /// Upgrade effect for the latest merge; UpCardInLine clears it again at the end of every call.
    /// </summary>
    private GameObject effectWithCardUp;

    /// <summary>
    /// Set by GetVictory on defeat and reset when a battle starts; OnClickNextLevel uses it to
    /// choose between the lose/revive path and the next-level path.
    /// </summary>
    private bool isFail;

    /// <summary>
    /// Set while a reward ad has been requested, so a second click cannot request another one.
    /// </summary>
    private bool isPlayTV;

    /// <summary>
    /// Fetters that were active after the previous recompute. UpdateCardFetter shows buff_Hint only
    /// for fetters missing from this list.
    /// </summary>
    private List<FetterBase> temp_fetterBases = new List<FetterBase>();

    /// <summary>
    /// Fetters found active during the current recompute; entries of temp_fetterBases that are
    /// absent here are dropped at the end of UpdateCardInLineAttribute.
    /// </summary>
    private List<FetterBase> temp_fetterBases_record = new List<FetterBase>();

    private void Awake()
    {
        // Caps rendering at 30 frames per second and tags the window type before any Start code
        // runs.
        Application.targetFrameRate = 30;
        ReadDate.Instance.windowType = WindowType.FightFuBenType;
    }

    // Use this for initialization
    void Start()
    {
        // A full-screen ad is loaded on every fifth level, for example levels 5, 10 and 15.
        if (PlayerBase.Instance.endlessBase.level % 5 == 0)
        {
            TipsMgr.Instance.adController.LoadFullScreenAd();
        }
        PlayerBase.Instance.isAtXinMo = true;
        // Rebuilds the scene's working cards from the saved PlayerBase.fuBenCards by copying their
        // fields into new CardBase objects, so battle changes reach the save only when
        // InitChapterStateNew copies them back.
        PlayerFuBenBase.Instance.cards.Clear();
        foreach (var card in PlayerBase.Instance.fuBenCards)
        {
            if (card != null && card.id >= 1)
            {
                var c_card = new CardBase();
                c_card.id = card.id;
                c_card.name = card.name;
                c_card.maxHP = card.maxHP;
                c_card.attack = card.attack;
                c_card.hp = card.hp;
                c_card.cardrole = card.cardrole;
                // The card table is 0-based while card ids start at 1, so id 3 reads its
                // description from simple_card[2].
                c_card.des = ReadDate.Instance.CardBases.simple_card[card.id - 1].des;
                PlayerFuBenBase.Instance.cards.Add(c_card);
            }
            else
            {
                // A null entry, or one with an id below 1, still adds a blank CardBase so that
                // list index and slot index stay aligned.
                var c_card = new CardBase();
                PlayerFuBenBase.Instance.cards.Add(c_card);
            }
        }

        // The star balance carries over from the saved value.
        PlayerFuBenBase.Instance.FuBenStar = PlayerBase.Instance.fuBenStars;

        canvas = GameObject.Find("Canvas");
        effectPos = canvas.transform.Find("Effect");
        // GetTactical pads the card list to 15 entries and reads one id per slot, which gives the
        // board layout used for the rest of the scene.
        pos_list = GetTactical();
        PlayerFuBenBase.Instance.pos_list = pos_list;

        var damageEff = Resources.Load<GameObject>("Effects/DamageEff");
        var effectsTrf = GameObject.Find("Canvas/Effects").transform;
        // A single damage effect instance is created hidden here and later moved to each hit by
        // PlayEffect.
        effect = Instantiate(damageEff, effectsTrf);
        effect.SetActive(false);

        cardShow = Resources.Load<GameObject>("Prefabs/Card_Show_fuben");

        cardShowTemp = Resources.Load<GameObject>("Prefabs/Card_Monster");

        // The coroutine runs synchronously up to its first wait, so the shop cards exist before
        // the lines below run.
        StartCoroutine(UpdateShowCard());

        fuBenStar = Instantiate(Resources.Load<GameObject>("Prefabs/UI/FuBenFight/FuBenStar"), canvas.transform);
        // Keeps the effect layer above the newly added star counter, so flying stars draw on top
        // of it.
        effectPos.transform.SetAsLastSibling();

        starGO = Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Star");

        UpdateFuBenStarMes();

        // Needs pos_list and cardShowTemp from above: it spawns a board object for each occupied
        // slot and computes fetter bonuses.
        UpdateLineUpCard();
        
        var option = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Fight/Option"), canvas.transform);
        // The exit button passes 0 to OnClickNextLevel, which is the route back to the main scene.
        option.transform.Find("Image/exit").gameObject.AddComponent<MyButton>().onClick
            .AddListener(() => OnClickNextLevel(0));
        option.transform.Find("Image/des").gameObject.AddComponent<MyButton>().onClick
            .AddListener(OnClickDesButton);
        option.transform.Find("Image/music").gameObject.AddComponent<MyButton>().onClick
            .AddListener(() => TipsMgr.Instance.ShowSheZhi());

        // Builds the enemy side and sets both Player Hp values; the player's own monsters are
        // built only when the battle starts.
        StartGame();

        // Hold progress below the 60-second threshold is discarded, while a timer already past 60
        // is kept so that BuyAuto stays visible further down.
        if (PlayerFuBenBase.Instance.ShowBuyButtonTimer <= 60)
        {
            PlayerFuBenBase.Instance.ShowBuyButtonTimer = 0;
        }

        AudioMgr.AudioMgr.Instance.PlayAudioWithMusic(Resources.Load<AudioClip>("Mp3/zhandoubeijing"));

        canvas.transform.Find("Time/bg").gameObject.AddComponent<MyButton>().onClick
            .AddListener(SetGameTimeScale);
        canvas.transform.Find("Time/Text").GetComponent<Text>().text = "X" + SimpleSingle<DataBase>.Instance.timeScale;
        // Restores the speed chosen with SetGameTimeScale, which is 1 or 2.
        Time.timeScale = SimpleSingle<DataBase>.Instance.timeScale;

        // The description panel opens automatically until the first battle starts, because
        // OnClickStarGameWithLineUpFinish clears this flag.
        if (SimpleSingle<DataBase>.Instance.isShowTips_XinMo)
        {
            OnClickDesButton();
        }


        canvas.transform.Find("Formation/BuyAuto").gameObject.AddComponent<MyButton>().onClick
            .AddListener(OnClickAutoBuy);
        canvas.transform.Find("Formation/BuyAutoCard").gameObject.AddComponent<MyButton>().onClick
            .AddListener(OnClickAutoBuyCard);

        // BuyAutoCard appears only after more than 10 passes, for example at PassFuBenCount 11 and
        // not at 10.
        if (PlayerFuBenBase.Instance.PassFuBenCount>10)
        {
            canvas.transform.Find("Formation/BuyAutoCard").gameObject.SetActive(true);
        }
        else
        {
            canvas.transform.Find("Formation/BuyAutoCard").gameObject.SetActive(false);
        }

        // BuyAuto appears once ShowBuyButtonTimer has passed 60; SpecialButton can also reveal it
        // during the scene.
        if (PlayerFuBenBase.Instance.ShowBuyButtonTimer > 60)
        {
            canvas.transform.Find("Formation/BuyAuto").gameObject.SetActive(true);
        }
        else
        {
            canvas.transform.Find("Formation/BuyAuto").gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame because the hold timer accumulates per frame.
        SpecialButton();
    }

    /// <summary>
    ///  按住计时器哪个按钮额外操作
    /// </summary>
    private void SpecialButton()
    {
        // Only the topmost UI object under the press counts, so a press whose first raycast hit is
        // a child of Button_star with another name does not start the hold.
        if (Input.GetMouseButtonDown(0))
        {
            GameObject clickedGO = GetFirstPickGameObject(Input.mousePosition); //鼠标点击到UI上，射出射线，并返回第一个被射中的游戏

            if (clickedGO == null)
            {
                return;
            }

            if (clickedGO.name == "Button_star")
            {
                isStarTimerShowBuy = true;
            }
        }

        // Releasing the mouse ends the hold and resets the timer unless it already passed 60, so
        // the time has to be held continuously.
        if (Input.GetMouseButtonUp(0))
        {
            isStarTimerShowBuy = false;
            if (PlayerFuBenBase.Instance.ShowBuyButtonTimer <= 60)
            {
                PlayerFuBenBase.Instance.ShowBuyButtonTimer = 0;
            }
        }

        // Time.deltaTime is scaled by Time.timeScale, so at X2 speed the 60 units fill in about 30
        // real seconds; the timer stops once BuyAuto is visible.
        if (isStarTimerShowBuy)
        {
            if (!canvas.transform.Find("Formation/BuyAuto").gameObject.activeSelf)
            {
                PlayerFuBenBase.Instance.ShowBuyButtonTimer += Time.deltaTime;
                if (PlayerFuBenBase.Instance.ShowBuyButtonTimer > 60)
                {
                    canvas.transform.Find("Formation/BuyAuto").gameObject.SetActive(true);
                }
            }
        }
    }


    /// <summary>
    ///  获取第一个被碰撞到的预制体
    /// </summary>
    /// <param name="position">世界位置</param>
    /// <returns></returns>
    public GameObject GetFirstPickGameObject(Vector2 position)
    {
        // Casts every UI raycaster of the current EventSystem at the given screen point.
        // RaycastAll sorts its results, so element 0 is the frontmost hit, and the method returns
        // null when nothing is hit.
        EventSystem eventSystem = EventSystem.current;
        PointerEventData pointerEventData = new PointerEventData(eventSystem);
        pointerEventData.position = position;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        eventSystem.RaycastAll(pointerEventData, raycastResults);

        if (raycastResults.Count > 0)

            return raycastResults[0].gameObject;
        return null;
    }

    private void SetGameTimeScale()
    {
        // Cycles the speed between 1 and 2: the value is incremented and wraps when it exceeds 2,
        // so 2 becomes 3 and then 1.
        SimpleSingle<DataBase>.Instance.timeScale++;
        SimpleSingle<DataBase>.Instance.timeScale = SimpleSingle<DataBase>.Instance.timeScale > 2
            ? 1
            : SimpleSingle<DataBase>.Instance.timeScale;
        Time.timeScale = SimpleSingle<DataBase>.Instance.timeScale;
        canvas.transform.Find("Time/Text").GetComponent<Text>().text = "X" + SimpleSingle<DataBase>.Instance.timeScale;
    }


    public void UpdateCardsInShow()
    {
        // A refresh costs one star and is refused with a message when the balance is zero or
        // below.
        if (PlayerFuBenBase.Instance.FuBenStar <= 0)
        {
            SimpleSingle<ErrorMgr>.Instance.SendMes("星星不足");
            return;
        }

        PlayerFuBenBase.Instance.AddOrDelFuBenStar(-1, UpdateFuBenStarMes);
        PlayerFuBenBase.Instance.GetShowCards();
        StartCoroutine(UpdateShowCard());
    }

    /// <summary>
    ///  为副本增加星星
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="count"></param>
    private void GetStarInFuBen(Transform pos, int count)
    {
        // With count 0 no star is spawned. With count 1 the star starts exactly at pos, and with a
        // larger count each star is scattered by Random.Range(-30, 30), which on ints gives
        // offsets from -30 to 29.
        if (count == 0)
        {
            return;
        }

        if (count == 1)
        {
            GameObject star = Instantiate(starGO, effectPos);
            star.transform.position = pos.position;
            stars.Add(star);
        }

        else if (count > 1)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject star = Instantiate(starGO, effectPos);
                Vector3 v3 = pos.position;
                v3.x += Random.Range(-30, 30);
                v3.y += Random.Range(-30, 30);

                star.transform.position = v3;
                stars.Add(star);
            }
        }

        // Each spawned star becomes worth one star only when MoveStar sees it reach the counter.
        StartCoroutine(MoveStar());
    }


    /// <summary>
    ///  游戏结束后更新卡牌属性
    /// </summary>
    private void UpdateLineCardAttribute()
    {
        // Runs after a win. It pairs monster i with the lineup card whose IndexOfId is i; real
        // cards (id above 0) that died are collected for removal, and survivors keep their battle
        // Hp.
        List<Monster> monsters = player.GetComponent<Player>().monsters;
        List<GameObject> list = new List<GameObject>();

        for (int i = 0; i < monsters.Count; i++)
        {
            foreach (GameObject card in cardInLineUp)
            {
                if (monsters[i].Hp <= 0) //删除卡牌
                {
                    if (monsters[i].CardBase.id > 0)
                    {
                        if (i == card.GetComponent<CardDragInLineUp>().IndexOfId) //判断是否是应该被删除的卡
                        {
                            if (!list.Contains(card))
                            {
                                list.Add(card);
                            }
                        }
                    }
                }

                else
                {
                    if (monsters[i].Hp >= 0)
                    {
                        if (monsters[i].CardBase.id > 0)
                        {
                            if (i == card.GetComponent<CardDragInLineUp>().IndexOfId)
                            {
                                CardBase c_card = monsters[i].CardBase;
                                // The two hp fetter bonuses are stripped because they are
                                // reapplied on the next recompute. For example, Hp 12 with
                                // Tone_hp_f2 4 and Tone_hp_f3 3 gives 5, while Hp 5 with the same
                                // bonuses gives -2 and is raised to 1.
                                int hp = monsters[i].Hp - c_card.Tone_hp_f2 - c_card.Tone_hp_f3;
                                hp = hp < 1 ? 1 : hp; //总是保证存在合法血量
                                card.GetComponent<CardDragInLineUp>().cardBase.hp = hp;
                            }
                        }
                    }
                }
            }
        }

        // A removed card empties its slot in pos_list and in PlayerFuBenBase.Instance.cards, so
        // InitChapterStateNew saves a null there.
        foreach (var go in list)
        {
            pos_list[go.GetComponent<CardDragInLineUp>().IndexOfId] = 0;
            cardInLineUp.Remove(go);
            PlayerFuBenBase.Instance.cards[go.GetComponent<CardDragInLineUp>().IndexOfId] = null;
        }

        // Objects are destroyed only after the list loop, because that loop still reads their
        // components.
        for (int i = 0; i < list.Count; i++)
        {
            Destroy(list[i]);
        }
    }

    IEnumerator MoveStar()
    {
        // Steps every flying star 700 units per second toward the counter image, and the coroutine
        // ends once the list is empty.
        while (stars.Count > 0)
        {
            for (int i = 0; i < stars.Count; i++)
            {
                stars[i].transform.position =
                    Vector3.MoveTowards(stars[i].transform.position, fuBenStar.transform.Find("Image").position,
                        700 * Time.deltaTime);
            }

            for (int i = 0; i < stars.Count; i++)
            {
                // MoveTowards never overshoots, so each star eventually lands within 0.1 units. On
                // arrival it adds one star through the callback that refreshes the text, and i--
                // keeps the index on the element that RemoveAt shifted down.
                if (Vector3.Distance(stars[i].transform.position, fuBenStar.transform.Find("Image").position) < 0.1f)
                {
                    PlayerFuBenBase.Instance.AddOrDelFuBenStar(1, UpdateFuBenStarMes);
                    stars.RemoveAt(i);
                    i--;
                }
            }

            yield return new WaitForSeconds(0.01f);
        }

        yield return null;
    }

    private void UpdateFuBenStarMes()
    {
        // Does nothing until Start has created the counter.
        if (fuBenStar != null)
        {
            fuBenStar.transform.Find("Text").GetComponent<Text>().text = PlayerFuBenBase.Instance.FuBenStar.ToString();
        }
    }

    /// <summary>
    /// Sorts in descending SortLevel: when a has the lower level it returns 1, so cards with higher
    /// SortLevel come first.
    /// </summary>
    private int SortByCard(CardBase a, CardBase b)
    {
        if (a.SortLevel < b.SortLevel)
        {
            return 1;
        }
        else if (a.SortLevel == b.SortLevel)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }


    private IEnumerator UpdateShowCard()
    {
        // The star button stays hidden while the cards animate in and is shown again at the end of
        // this coroutine.
        cardTrfF = canvas.transform.Find("Formation/Content_cards/Viewport/Content");
        var star_buton = canvas.transform.Find("Formation/Button_star").gameObject;
        star_buton.SetActive(false);
        // An empty saved shop means a new draw is made and stored. Otherwise the saved shop list
        // is reused, so the offered cards stay the same across scene reloads.
        if (PlayerBase.Instance.fuBenShowCard.Count <= 0)
        {
            PlayerFuBenBase.Instance.GetShowCards();
            PlayerBase.Instance.fuBenShowCard = PlayerFuBenBase.Instance.ShowCards;
        }
        else
        {
            PlayerFuBenBase.Instance.ShowCards = PlayerBase.Instance.fuBenShowCard;
        }


        List<GameObject> temp_cards = new List<GameObject>();

        int index = 0;

        foreach (var card in PlayerFuBenBase.Instance.ShowCards)
        {
            GameObject temp_card = null;
            // Grows the pool only when there are more shop cards than pooled objects; the object
            // at this index is used in both cases.
            if (cards.Count <= index)
            {
                temp_card = Instantiate(cardShow, cardTrfF);
                temp_card.AddComponent<CardDrag>();
                temp_card.GetComponent<CardDrag>().fuBenMgr = this;
                cards.Add(temp_card);
            }

            temp_card = cards[index];
            index++;


            // Undoes SetCardActive, which fades a bought card to alpha 0 and turns off its raycast
            // blocking.
            temp_card.GetComponent<CanvasGroup>().alpha = 1;
            temp_card.GetComponent<CanvasGroup>().blocksRaycasts = true;
            temp_card.GetComponent<CardDrag>().CardBase = card;

            //确认卡牌属性
            int life = card.hp + (card.level - 1) * card.remouldhp;
            int damage = card.attack + (card.level - 1) * card.remouldatt;

            temp_card.transform.Find("Card_BG/Damage").GetComponent<Text>().text = damage.ToString();
            temp_card.transform.Find("Card_BG/Life").GetComponent<Text>().text = life.ToString();
            // The card name field holds a numeric string key for LanguageMgr; int.Parse throws on
            // anything non-numeric.
            temp_card.transform.Find("Name/Text").GetComponent<Text>().text =
                SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(card.name));
            Sprite roleSprite = Resources.Load<Sprite>("Images/Cards/" + card.cardrole);
            Sprite kuangSprite = Resources.Load<Sprite>("Images/Cards/" + card.cardkuang);
            temp_card.transform.Find("Card_BG/role").GetComponent<Image>().sprite = roleSprite;
            temp_card.transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = kuangSprite;

            // Cards are first collected hidden, then all are activated transparent with their
            // Animators off, and finally revealed one every 0.1 seconds with their Animators on.
            temp_card.SetActive(false);
            temp_cards.Add(temp_card);
        }

        foreach (var card in temp_cards)
        {
            card.GetComponent<Animator>().enabled = false;
            card.GetComponent<CanvasGroup>().alpha = 0;
            card.SetActive(true);
        }

        foreach (var card in temp_cards)
        {
            card.GetComponent<Animator>().enabled = true;
            card.GetComponent<CanvasGroup>().alpha = 1;
            yield return new WaitForSeconds(0.1f);
        }

        star_buton.SetActive(true);

        // Gives CardTips the same list objects that this class keeps changing, namely the shop
        // pool and the board list.
        TempVariate.Instence.CardTips.GetComponent<CardTips>().cards_lineup_unuse = cards;
        TempVariate.Instence.CardTips.GetComponent<CardTips>().cards_lineup = cardInLineUp;
    }

    private void UpdateLineUpCard()
    {
        // For each occupied slot that has no board object yet, a card is spawned at the child
        // Content_lineup/(i + 1), since those children are named from 1.
        List<int> lists = pos_list;

        for (int i = 0; i < lists.Count; i++)
        {
            if (lists[i] > 0) //位置上卡牌id大于0
            {
                bool isHaveFindCard = false;
                foreach (var card in cardInLineUp)
                {
                    if (card.GetComponent<CardDragInLineUp>().IndexOfId == i)
                    {
                        isHaveFindCard = true;
                        break;
                    }
                }

                if (!isHaveFindCard)
                {
                    string posName = "Formation/Content_lineup/" + (i + 1);

                    var pos = canvas.transform.Find(posName).transform.position;
                    GameObject go = Instantiate(cardShowTemp, pos, Quaternion.identity,
                        canvas.transform.Find("Formation/CardLineUp"));
                    go.AddComponent<CardDragInLineUp>();
                    go.GetComponent<CardDragInLineUp>().fuBenMgr = this;
                    cardInLineUp.Add(go);
                    // The search only checks that some card carries this id. The CardBase attached
                    // is always the one stored at slot i, and IndexOfId ties the object to that
                    // slot.
                    foreach (var card in PlayerFuBenBase.Instance.cards)
                    {
                        if (card != null)
                        {
                            if (card.id == lists[i])
                            {
                                go.GetComponent<CardDragInLineUp>().cardBase = PlayerFuBenBase.Instance.cards[i];
                                go.GetComponent<CardDragInLineUp>().IndexOfId = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Rebuilds every card's fetter bonuses after any new object has been added.
        UpdateCardInLine();
    }

    /// <summary>
    /// 确定阵容展示牌
    /// </summary>
    private void UpdateCardInLine()
    {
        // Zeroes the six fetter bonus fields on every placed card before the recompute, so a
        // fetter lost since the last pass leaves no bonus behind.
        foreach (var card in cardInLineUp)
        {
            card.transform.Find("Effect").gameObject.SetActive(false);
            //默认卡牌的羁绊属性加成
            card.GetComponent<CardDragInLineUp>().cardBase.Tone_xixue_f0 = 0;
            card.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f1 = 0;
            card.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f2 = 0;
            card.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f3 = 0;
            card.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f4 = 0;
            card.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f5 = 0;
            card.GetComponent<CardDragInLineUp>().UpdateMes();
        }

        UpdateCardInLineAttribute(); //展示卡包后更新卡牌羁绊属性
    }


    /// <summary>
    /// 更新卡牌羁绊属性
    /// </summary>
    private void UpdateCardInLineAttribute()
    {
        print("更新卡牌羁绊属性");
        // Hides all fetter hints; UpdateCardFetter shows the ones still active again.
        foreach (var buf in buff)
        {
            buf.SetActive(false);
        }

        // Each call returns -1 when that fetter is incomplete. Otherwise it returns the lowest
        // estimated card level among the members, or for table index 5 the number of distinct
        // member ids on the board.
        var value_01 = JianCeHaveFetter(0);
        var value_02 = JianCeHaveFetter(1);
        var value_03 = JianCeHaveFetter(2);
        var value_04 = JianCeHaveFetter(3);
        var value_05 = JianCeHaveFetter(4);
        var value_06 = JianCeHaveFetter(5);

        // Cleared before the checks so that, once this pass ends, it holds only the fetters active
        // in this pass.
        temp_fetterBases_record.Clear();


        // An active fetter gives the same bonus to every card on the board, whether or not that
        // card is a member.
        if (value_01 != -1)
        {
            foreach (var card in cardInLineUp)
            {
                JianCeIsFetterHaveContainCardId(0, card.GetComponent<CardDragInLineUp>().cardBase.id);
                card.GetComponent<CardDragInLineUp>().cardBase.Tone_xixue_f0 = value_01;
            }

            UpdateCardFetter(0);
        }

        if (value_02 != -1)
        {
            foreach (var card in cardInLineUp)
            {
                JianCeIsFetterHaveContainCardId(1, card.GetComponent<CardDragInLineUp>().cardBase.id);
                // Attack and the f2 hp bonus are twice the level (lowest level 3 gives +6), while
                // f3 hp and f4 attack equal the level.
                card.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f1 = value_02 * 2;
            }

            UpdateCardFetter(1);
        }

        if (value_03 != -1)
        {
            foreach (var card in cardInLineUp)
            {
                JianCeIsFetterHaveContainCardId(2, card.GetComponent<CardDragInLineUp>().cardBase.id);
                card.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f2 = value_03 * 2;
            }

            UpdateCardFetter(2);
        }

        if (value_04 != -1)
        {
            foreach (var card in cardInLineUp)
            {
                JianCeIsFetterHaveContainCardId(3, card.GetComponent<CardDragInLineUp>().cardBase.id);
                card.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f3 = value_04;
            }

            UpdateCardFetter(3);
        }

        if (value_05 != -1)
        {
            foreach (var card in cardInLineUp)
            {
                JianCeIsFetterHaveContainCardId(4, card.GetComponent<CardDragInLineUp>().cardBase.id);
                card.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f4 = value_05;
            }

            UpdateCardFetter(4);
        }

        // Fetter index 5 always reaches this point, so a count of 0 is excluded here.
        if (value_06 != -1 && value_06 != 0)
        {
            foreach (var card in cardInLineUp)
            {
                if (JianCeIsFetterHaveContainCardId(5, card.GetComponent<CardDragInLineUp>().cardBase.id))
                {
                    print("羁绊特效展开，暂时关闭");
                }
                
                int basic = ReadDate.Instance.FetterBases.simple_fetter[5].basics;
                // The bonus grows with the number of distinct members: with basics 2 and count 3
                // the result is (2 + 2) * 3 / 2 + 2 = 8, and with count 2 it is (2 + 1) * 2 / 2 +
                // 2 = 5 under integer division.
                int value = (basic + (value_06 - 1)) * value_06 / 2 + basic;
                card.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f5 = value;
            }

            UpdateCardFetter(5);
        }

        //清除无用的数据
        for (int i = 0; i < temp_fetterBases.Count; i++)
        {
            // Drops fetters that are no longer active, so regaining one later shows its hint
            // again; i-- compensates for the shift that RemoveAt causes.
            if (!temp_fetterBases_record.Contains(temp_fetterBases[i]))
            {
                temp_fetterBases.RemoveAt(i);
                i--;
            }
        }
    }


    /// <summary>
    /// 更新增加卡牌雕文属性并展示
    /// </summary>
    /// <param name="id"></param>
    private void UpdateCardFetter(int id)
    {
        print("展示卡牌属性" + id);
        // id is the 0-based table index; the switch below pairs a fetter id n with the table index
        // n - 1.
        var fetterBase = ReadDate.Instance.FetterBases.simple_fetter[id];
       
        if (!temp_fetterBases_record.Contains(fetterBase))
        {
            temp_fetterBases_record.Add(fetterBase);
        }

        // The name popup appears only when the fetter was not active in the previous pass.
        if (!temp_fetterBases.Contains(fetterBase))
        {
            temp_fetterBases.Add(fetterBase);
            if (buff_Hint == null)
            {
                buff_Hint = Instantiate(Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Buff/DachengHint"), canvas.transform);
                buff_Hint.SetActive(false);
            }

            // The fetter name is a numeric LanguageMgr key, and the same localized string is used
            // below as the icon file name.
            buff_Hint.transform.Find("Text").GetComponent<Text>().text =
                SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name));
            buff_Hint.SetActive(true);
        }


        //展示雕文属性
        // 判断会判断本来已经展示的雕文
        if (buffs_pos == null)
        {
            buffs_pos = Instantiate(Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Buff/Buff"), canvas.transform.Find("Formation/Buffs"));
            effectPos.transform.SetAsLastSibling();
        }

        GameObject jiBanHint = null;

        //如果是已经激活的雕文显示则不再请求生产文件
        foreach (var go in buff)
        {
            if (go.GetComponent<JiBanHintInfo>().FetterBase.id == fetterBase.id)
            {
                jiBanHint = go;
                go.SetActive(true);
                break;
            }
        }

        if (jiBanHint == null)
        {
            jiBanHint = Instantiate(Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Buff/JiBanHint"), buffs_pos.transform);
            jiBanHint.AddComponent<JiBanHintInfo>();
        }

        jiBanHint.GetComponent<JiBanHintInfo>().FetterBase = fetterBase;

        // The icon path depends on the localized name, so the sprite looked up changes with the
        // current language.
        var iconSprite =
            Resources.Load<Sprite>("Images/Buff/" +
                                   SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name)));

        int value = 0;
        // The shown value is (level - 1) * ratio + basics from the table row. For example, level
        // 3, ratio 5 and basics 10 show +20, and for id 6 the value is (count - 1) * count / 2, so
        // a count of 4 shows +6.
        switch (fetterBase.id)
        {
            case 1:
                int value_01 = JianCeHaveFetter(0);
                if (value_01 != -1)
                {
                    value = (value_01 - 1) *
                            ReadDate.Instance.FetterBases.simple_fetter[0].ratio +
                            ReadDate.Instance.FetterBases.simple_fetter[0].basics;
                }

                break;
            case 2:
                int value_02 = JianCeHaveFetter(1);
                if (value_02 != -1)
                {
                    value = (value_02 - 1) *
                            ReadDate.Instance.FetterBases.simple_fetter[1].ratio +
                            ReadDate.Instance.FetterBases.simple_fetter[1].basics;
                }

                break;
            case 3:
                int value_03 = JianCeHaveFetter(2);
                if (value_03 != -1)
                {
                    value = (value_03 - 1) *
                            ReadDate.Instance.FetterBases.simple_fetter[2].ratio +
                            ReadDate.Instance.FetterBases.simple_fetter[2].basics;
                }

                break;
            case 4:
                int value_04 = JianCeHaveFetter(3);
                if (value_04 != -1)
                {
                    value = (value_04 - 1) *
                            ReadDate.Instance.FetterBases.simple_fetter[3].ratio +
                            ReadDate.Instance.FetterBases.simple_fetter[3].basics;
                }

                break;
            case 5:
                int value_05 = JianCeHaveFetter(4);
                if (value_05 != -1)
                {
                    value = (value_05 - 1) *
                            ReadDate.Instance.FetterBases.simple_fetter[4].ratio +
                            ReadDate.Instance.FetterBases.simple_fetter[4].basics;
                }

                break;
            case 6:
                int value_06 = JianCeHaveFetter(5);
                
                if (value_06 != -1)
                {
                    value = (value_06 - 1) * value_06 / 2;
                }

                break;
        }

        jiBanHint.transform.Find("Buff").GetComponent<Image>().sprite = iconSprite;
        jiBanHint.transform.Find("Buff/value").GetComponent<Text>().text = "+" + value;

        // The sprite and text are already set when this throws, and the throw skips registering
        // the hint and scheduling DelayBuffHint.
        if (iconSprite == null)
        {
            throw new Exception("获取BUFF图片错误");
        }

        // BuffHint is read with GetComponent rather than added, so the JiBanHint prefab must
        // already carry it.
        jiBanHint.GetComponent<BuffHint>().fetterBase = fetterBase;
        jiBanHint.GetComponent<BuffHint>().fetter_count = value; //填装显示的羁绊雕文加成数值
        buff.Add(jiBanHint);

        //更新卡片受到雕刻影响

        foreach (var card in cardInLineUp)
        {
            card.transform.Find("UpShuXing").gameObject.SetActive(true);
        }

        foreach (var card in cardInLineUp)
        {
            card.GetComponent<CardDragInLineUp>().UpdateMes();
        }

        foreach (var card in cardInLineUp)
        {
            card.transform.Find("UpShuXing").gameObject.SetActive(false);
        }

        // Scheduled by name in scaled time; each active fetter schedules its own call, and the
        // calls only hide the shared popup.
        Invoke("DelayBuffHint", 0.8f);
    }

    private void DelayBuffHint()
    {
        if (buff_Hint != null)
        {
            buff_Hint.SetActive(false);
        }
    }

    /// <summary>
    /// 检测卡牌是否属于羁绊类型
    /// </summary>
    /// <param name="id"></param>
    /// <param name="c_id"></param>
    /// <returns></returns>
    private bool JianCeIsFetterHaveContainCardId(int id, int c_id)
    {
        // The table's card_id field is a comma-separated list of card ids; int.Parse throws on an
        // empty entry, such as one left by a trailing comma.
        string[] cards_id = ReadDate.Instance.FetterBases.simple_fetter[id].card_id.Split(',');
        foreach (var s in cards_id)
        {
            if (int.Parse(s) == c_id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 检测存在相应的羁绊牌组
    /// </summary>
    /// <param name="fetter_id"></param>
    /// <returns></returns>
    private int JianCeHaveFetter(int fetter_id)
    {
        // Looks for each member id on the board: temp_contain records distinct ids found, while
        // temp_gos gets every matching card, including copies.
        var fetter = ReadDate.Instance.FetterBases.simple_fetter[fetter_id];

        List<GameObject> temp_gos = new List<GameObject>();
        List<int> temp_contain = new List<int>();
        foreach (var id in fetter.Cards_id)
        {
            foreach (var card in cardInLineUp)
            {
                if (id == card.GetComponent<CardDragInLineUp>().cardBase.id)
                {
                    if (!temp_contain.Contains(id))
                    {
                        temp_contain.Add(id);
                    }

                    temp_gos.Add(card);
                }
            }
        }

        // Complete means every member id is present: members {3, 7, 9} with a board holding 3, 3,
        // 7, 9 give 3 distinct ids and 4 cards. Table index 5 passes regardless and can report a
        // count of 0.
        if (fetter.Cards_id.Count == temp_contain.Count || fetter_id == 5)
        {
            return GetFetterAttribute(temp_gos, fetter_id, temp_contain.Count);
        }
        else
        {
            return -1; //表示没有完成羁绊牌组，可能部分完成
        }
    }


    /// <summary>
    /// Index 5 scores by how many distinct members are present; every other fetter scores by its
    /// weakest member.
    /// </summary>
    private int GetFetterAttribute(List<GameObject> cards, int fetter_id, int count)
    {
        //羁绊6属性激活
        if (fetter_id == 5)
        {
            return count;
        }
        else
        {
            return GetCardLowLv(cards);
        }
    }

    //取得最低卡牌进化等级
    private int GetCardLowLv(List<GameObject> cards)
    {
        // Estimates a card's level as its current attack divided by its base table attack using
        // integer division, so attack 25 over base 10 gives 2. Merges raise attack, which raises
        // the estimate, and an empty list yields 0.
        int value = 999999;

        if (cards.Count == 0)
        {
            value = 0;
        }

        foreach (var card in cards)
        {
            var c_card = card.GetComponent<CardDragInLineUp>().cardBase;
            int value_01 = c_card.attack / ReadDate.Instance.CardBases.simple_card[c_card.id - 1].attack;
            if (value > value_01)
            {
                value = value_01;
            }
        }

        return value;
    }


    /// <summary>
    ///  获取玩家阵容
    /// </summary>
    /// <returns></returns>
    private List<int> GetTactical()
    {
        List<int> list = new List<int>();

        // Pads the working card list with nulls up to 15 entries, so slot indexes 0 to 14 are
        // valid everywhere; entries beyond 15 are not read.
        for (int i = PlayerFuBenBase.Instance.cards.Count; i < 15; i++)
        {
            PlayerFuBenBase.Instance.cards.Add(null);
        }

        for (int i = 0; i < 15; i++)
        {
            // Null slots become id 0, which the rest of the class treats as empty.
            if (PlayerFuBenBase.Instance.cards[i] != null)
            {
                list.Add(PlayerFuBenBase.Instance.cards[i].id);
            }
            else
            {
                list.Add(0);
            }
        }


        return list;
    }

    /// <summary>
    ///  检索卡包里要放置到阵容的卡牌
    /// </summary>
    /// <param name="pos_id"></param>
    /// <param name="card"></param>
    public void ChangeCardPos(string pos_id, GameObject card)
    {
        // Dropping a shop card needs at least one star, even when the drop turns out to do
        // nothing.
        if (PlayerFuBenBase.Instance.FuBenStar <= 0)
        {
            SimpleSingle<ErrorMgr>.Instance.SendMes("星星不足");
            return;
        }

        var c_card = card.GetComponent<CardDrag>().CardBase;
        Debug.Log("位置更新" + c_card.name);
        // pos_id is the 1-based slot name, so "4" addresses index 3. An occupied slot accepts only
        // a card with the same id, as a merge; a different id falls through with no effect.
        if (pos_list[int.Parse(pos_id) - 1] > 0) //说明位置上已经放过卡牌了
        {
            Debug.Log("位置有目标了" + pos_list[int.Parse(pos_id) - 1]);
            if (c_card.id == pos_list[int.Parse(pos_id) - 1])
            {
                Debug.Log("可以进化卡牌");
                int index = -1;
                foreach (var card_in_line in cardInLineUp)
                {
                    if (card_in_line.GetComponent<CardDragInLineUp>().IndexOfId == int.Parse(pos_id) - 1)
                    {
                        Debug.Log("找到当前的卡牌了");
                        index = cardInLineUp.IndexOf(card_in_line);
                    }
                }

                // When no board object sits at that slot, nothing is spent.
                if (index < 0)
                {
                    return;
                }


                // A merge costs one star. The shop card's stats are added onto the placed card and
                // the shop card fades out.
                PlayerFuBenBase.Instance.AddOrDelFuBenStar(-1, UpdateFuBenStarMes);

                UpCardInLine(cardInLineUp[index], c_card);
                UpdateCardInLineAttribute();
                // Started by name, so the string must match the coroutine's method name.
                StartCoroutine("SetCardActive", card);
            }
        }
        else //向阵容中添加卡牌
        {
            // Placing into an empty slot is delegated to AddCard, which takes the 0-based slot,
            // the card and the star refresh callback; a false result aborts before any board
            // change.
            if (!PlayerFuBenBase.Instance.AddCard(int.Parse(pos_id) - 1, c_card, UpdateFuBenStarMes))
            {
                TipsMgr.Instance.SendErrorMes("星星不够，购买失败");
                return;
            }
            else
            {
                PlayMusic(Resources.Load<AudioClip>("Mp3/放下"));
            }

            // Finds the shop object holding this exact CardBase reference and records the card in
            // the slot before fading that object out.
            foreach (var c in cards)
            {
                if (c.GetComponent<CardDrag>().CardBase == c_card)
                {
                    SetCardPos(pos_id, c_card);
                    StartCoroutine("SetCardActive", c);
                    break;
                }
            }

            // Spawns the board object for the newly filled slot, then recomputes fetters.
            UpdateLineUpCard();
            UpdateCardInLineAttribute();
        }
    }


    public void UnloadCard(GameObject card)
    {
        Debug.Log(card.GetComponent<CardDragInLineUp>().IndexOfId);
        // The slot is cleared before the membership check, so it ends empty in either branch.
        pos_list[card.GetComponent<CardDragInLineUp>().IndexOfId] = 0;
        if (cardInLineUp.Contains(card))
        {
            cardInLineUp.Remove(card);
            PlayerFuBenBase.Instance.cards[card.GetComponent<CardDragInLineUp>().IndexOfId] = null;
            UpdateCardInLine();
            UpdateCardInLineAttribute();
        }
        else
        {
            Debug.Log("没有出现的卡牌");
        }

        // Removing a card refunds one star regardless of how many merges the card absorbed. The
        // object is hidden at once and destroyed one second later.
        PlayerFuBenBase.Instance.AddOrDelFuBenStar(1, UpdateFuBenStarMes);
        card.SetActive(false);
        Destroy(card, 1);
    }

    /// <summary>
    /// 替换位置上的卡牌信息
    /// </summary>
    /// <param name="pos_id"></param>
    /// <param name="card"></param>
    public void SwopCardPos(string pos_id, GameObject card)
    {
        GameObject at = null;
        GameObject target = null;

        // at is the dragged board object. target is the object sitting in the drop slot, matched
        // on both the slot's id and its IndexOfId.
        foreach (var card_in_line in cardInLineUp)
        {
            if (card_in_line == card)
            {
                at = card_in_line;
            }

            if (card_in_line.GetComponent<CardDragInLineUp>().cardBase.id == pos_list[int.Parse(pos_id) - 1] &&
                card_in_line.GetComponent<CardDragInLineUp>().IndexOfId == int.Parse(pos_id) - 1)
            {
                target = card_in_line;
            }
        }

        // Dropping a card back on its own slot goes through the move with old and new index equal:
        // the slot is emptied and rewritten with the same id, and the card snaps back into place.
        if (at == target)
        {
            Debug.Log("不需要与自己交换");
            ChangeCardPos(int.Parse(pos_id), target);
            PlayMusic(Resources.Load<AudioClip>("Mp3/放下"));
            return;
        }
        else
        {
            // Moving into an empty slot swaps the CardBase entries, so the old slot receives the
            // empty slot's null.
            if (target == null)
            {
                Debug.Log("和空位交换");
                ChangeCardPos(int.Parse(pos_id), at);
                PlayMusic(Resources.Load<AudioClip>("Mp3/放下"));
            }
            else
            {
                Debug.Log("和目标交换");
                // Two copies of the same card merge: at's slot is emptied, at's CardBase entry is
                // found by reference and nulled, its stats go to target, and at is removed from
                // the board.
                if (target.GetComponent<CardDragInLineUp>().cardBase.id ==
                    at.GetComponent<CardDragInLineUp>().cardBase.id)
                {
                    Debug.Log("升级卡牌");
                    var c_card_at = at.GetComponent<CardDragInLineUp>().cardBase;
                    int index_at = at.GetComponent<CardDragInLineUp>().IndexOfId;
                    PlayerFuBenBase.Instance.pos_list[index_at] = 0;
                    int index = PlayerFuBenBase.Instance.cards.IndexOf(c_card_at);
                    PlayerFuBenBase.Instance.cards[index] = null;
                    UpCardInLine(target, c_card_at);
                    UpdateCardInLineAttribute();
                    cardInLineUp.Remove(at);
                    Destroy(at);
                }
                else
                {
                    // Cards with different ids trade places.
                    ChangeCardPos(at, target);
                    PlayMusic(Resources.Load<AudioClip>("Mp3/放下"));
                }
            }
        }

        // Spawns any missing board object and recomputes the fetters.
        UpdateLineUpCard();
    }


    private void UpCardInLine(GameObject card, CardBase cardBase)
    {
        // A merge adds the absorbed card's hp to both hp and maxHP and adds its attack: 20/20/5
        // merged with hp 10 and attack 5 gives 30/30/10.
        CardBase c_base = card.GetComponent<CardDragInLineUp>().cardBase;
        c_base.hp += cardBase.hp;
        c_base.maxHP += cardBase.hp;
        c_base.attack += cardBase.attack;
        card.GetComponent<CardDragInLineUp>().UpdateMes();

        PlayMusic(Resources.Load<AudioClip>("Mp3/升级"));
        var res = Resources.Load<GameObject>("Effects/KaPaiUpEffect");
        // The field is cleared at the end of every call, so each merge creates its own effect,
        // which is destroyed after 0.5 seconds.
        if (effectWithCardUp == null)
        {
            effectWithCardUp = Instantiate(res, effectPos);
        }
        effectWithCardUp.SetActive(false);
        effectWithCardUp.transform.position = card.transform.position;
        effectWithCardUp.SetActive(true);
        Destroy(effectWithCardUp, 0.5f);
        effectWithCardUp = null;
    }

    /// <summary>
    /// 替换指定位置卡牌
    /// </summary>
    /// <param name="pos_id">目标位置</param>
    /// <param name="go">要替换的卡牌</param>
    private void ChangeCardPos(int pos_id, GameObject go)
    {
        // Moves a board card into the slot with 1-based id pos_id. A card at index 2 dropped on
        // "5" sets pos_list[2] to 0 and pos_list[4] to its id, and swaps cards[2] with cards[4].
        var lists = pos_list;
        var index_un = go.GetComponent<CardDragInLineUp>().IndexOfId;
        lists[index_un] = 0; //原来的位置清空
        lists[pos_id - 1] = go.GetComponent<CardDragInLineUp>().cardBase.id;
        string posName = "Formation/Content_lineup/" + (pos_id);
        var pos = canvas.transform.Find(posName).transform.position;
        go.transform.position = pos;
        go.GetComponent<CardDragInLineUp>().IndexOfId = pos_id - 1; //新的位置装载
        var cardBase = PlayerFuBenBase.Instance.cards[index_un];
        PlayerFuBenBase.Instance.cards[index_un] = PlayerFuBenBase.Instance.cards[pos_id - 1];
        PlayerFuBenBase.Instance.cards[pos_id - 1] = cardBase;
    }


    /// <summary>
    ///  更换摆放的位置
    /// </summary>
    /// <param name="oneGO">第一个卡牌</param>
    /// <param name="twoGO">第二个卡牌</param>
    private void ChangeCardPos(GameObject oneGO, GameObject twoGO)
    {
        // Swaps two board cards completely: ids in pos_list, screen positions, IndexOfId, CardBase
        // entries and their order in cardInLineUp. Both objects must therefore be in cardInLineUp.
        int indexFirst = oneGO.GetComponent<CardDragInLineUp>().IndexOfId;
        int indexSecond = twoGO.GetComponent<CardDragInLineUp>().IndexOfId;
        var lists = pos_list;

        lists[indexFirst] = twoGO.GetComponent<CardDragInLineUp>().cardBase.id;
        lists[indexSecond] = oneGO.GetComponent<CardDragInLineUp>().cardBase.id;

        string posName = "Formation/Content_lineup/" + (indexFirst + 1);
        var pos = canvas.transform.Find(posName).transform.position;

        twoGO.transform.position = pos;
        twoGO.GetComponent<CardDragInLineUp>().IndexOfId = indexFirst;
        posName = "Formation/Content_lineup/" + (indexSecond + 1);
        pos = canvas.transform.Find(posName).transform.position;

        oneGO.transform.position = pos;
        oneGO.GetComponent<CardDragInLineUp>().IndexOfId = indexSecond;
        var cardBase = PlayerFuBenBase.Instance.cards[indexFirst];
        PlayerFuBenBase.Instance.cards[indexFirst] = PlayerFuBenBase.Instance.cards[indexSecond];
        PlayerFuBenBase.Instance.cards[indexSecond] = cardBase;

        int lineUpIndexSecond = cardInLineUp.IndexOf(twoGO);
        int lineUpIndexFirst = cardInLineUp.IndexOf(oneGO);

        GameObject goone = cardInLineUp[lineUpIndexFirst];
        cardInLineUp[lineUpIndexFirst] = cardInLineUp[lineUpIndexSecond];
        cardInLineUp[lineUpIndexSecond] = goone;
    }

    /// <summary>
    /// 设置卡牌
    /// </summary>
    /// <param name="pos_id">位置id</param>
    /// <param name="cardBase">卡牌</param>
    private void SetCardPos(string pos_id, CardBase cardBase)
    {
        // Records a shop card in the 1-based slot, in both pos_list and the working card list.
        int pos = int.Parse(pos_id);
        pos_list[pos - 1] = cardBase.id;
        PlayerFuBenBase.Instance.cards[pos - 1] = cardBase;
    }


    private IEnumerator SetCardActive(GameObject go)
    {
        // The bought card stops taking input, drops straight to alpha 0.2, and then fades by 2 per
        // second, which takes about 0.1 seconds, before it is deactivated.
        go.GetComponent<CanvasGroup>().blocksRaycasts = false;
        go.GetComponent<CanvasGroup>().alpha = 0.2f;

        while (go.GetComponent<CanvasGroup>().alpha > 0)
        {
            go.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * 2;
            yield return new WaitForSeconds(0.01f);
        }

        go.SetActive(false);

        int count = 0;
        foreach (var card in cards)
        {
            if (card.activeSelf)
            {
                count++;
            }
        }

        // With fewer than six shop cards still active, the ContentSizeFitter is switched off and
        // the content's right offset is set to 0.
        if (count < 6)
        {
            cardTrfF.GetComponent<ContentSizeFitter>().enabled = false;
            cardTrfF.GetComponent<RectTransform>().offsetMax =
                new Vector2(0, cardTrfF.GetComponent<RectTransform>().offsetMax.y);
        }

        yield return null;
    }


    /// <summary>
    /// 开始游戏
    /// </summary>
    private void StartGame()
    {
        // The enemy side is built here; the player side is built from the final lineup in
        // OnClickStarGameWithLineUpFinish.
        UpdateCardWithAll(enemyTrfs, true);

        player = GameObject.Find("Canvas/Player");
        enemy = GameObject.Find("Canvas/Enemy");

        UpdateCardInLineAttribute();

        //Boss血量计算
        player.GetComponent<Player>().Hp = 1;
        // Enemy Hp is 10 * passes * max(1, passes / 10): 7 passes give 70, and 25 passes give 10 *
        // 25 * 2 = 500.
        int val = PlayerFuBenBase.Instance.PassFuBenCount / 10;
        val = val <= 0 ? 1 : val;
        enemy.GetComponent<Player>().Hp = 10 * PlayerFuBenBase.Instance.PassFuBenCount * val;
        GameObject.Find("Canvas/Formation/Buffs/Text").GetComponent<Text>().text =
            $"第{PlayerFuBenBase.Instance.PassFuBenCount}关";
    }


    /// <summary>
    ///  开始游戏
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayGameInCard()
    {
        print("开始战斗");
        // Each pass walks slot indexes 0 to 14. In each step, one player monster from that slot's
        // layer acts and then one enemy monster from the same layer acts.
        for (int i = 0; i < 15; i++) //i用做表示位置的下标
        {
            int index = i; //本轮敌方也在这个位置行动
            Monster monster = FindCard(this.player, i);
            // Victory is checked before every action, and a decided battle ends the coroutine at
            // once.
            int value = GetVictory();
            if (value != -1)
            {
                yield break;
            }

            // isSellToBoss marks monsters that are dead or that already struck the opposing Player
            // during this round.
            if (!monster.isSellToBoss)
            {
                print("主角攻击");
                GameObject target = FindTarget(i, this.enemy);
                if (monster.cardgo.activeSelf && monster.Hp > 0)
                {
                    if (target != null)
                    {
                        yield return StartCoroutine(CardMoveAndHit(monster, Monster.MonsterType.self_enemy_type, target));
                        // Checks the struck enemy monster; a kill drops a number of stars equal to
                        // PassFuBenCount.
                        MonsterIsDie(target.GetComponent<Monster>(),true);
                    }
                    else
                    {
                        // With no living enemy left in the layer, the monster strikes the enemy
                        // Player instead. i-- repeats this slot step so the next unflagged monster
                        // in the layer also gets its turn.
                        i--;
                        monster.isSellToBoss = true;
                        yield return StartCoroutine(CardMoveAndHit(monster, Monster.MonsterType.enemy_boss_type,
                            this.enemy));
                    }
                }
            }

            Monster enemy = FindCard(this.enemy, index);
            value = GetVictory();
            if (value != -1)
            {
                yield break;
            }

            if (enemy.cardgo.activeSelf && enemy.Hp > 0 && !enemy.isSellToBoss)
            {
                GameObject target = FindTarget(index, this.player);
                print("敌人攻击");
                if (target != null)
                {
                    yield return StartCoroutine(CardMoveAndHit(enemy, Monster.MonsterType.enemy_self_type, target));
                    // Called with isPlayer false, so the star count is 0 and nothing drops.
                    MonsterIsDie(enemy,false);
                }
                else
                {
                    i--;
                    enemy.isSellToBoss = true;
                    yield return StartCoroutine(CardMoveAndHit(enemy, Monster.MonsterType.self_boss_type, this.player));
                }
            }

            // After the last slot, all flags are cleared, and the enemy side then shifts forward
            // and respawns with half-second pauses around it.
            if (i >= 14)
            {
                InitPlayerSellState();
                yield return new WaitForSeconds(0.5f);
                UpdateCardWithEnemy();
                yield return new WaitForSeconds(0.5f);
            }
        }

        // Each finished pass starts a new pass and waits on it, so rounds repeat until GetVictory
        // returns a result.
        yield return StartCoroutine(PlayGameInCard());
    }

    private void SetDungeonBasesWithPlot()
    {
    }

    private void InitPlayerSellState()
    {
        // Clears the flag on both sides at the end of a round so living monsters can act again;
        // FindCard re-flags the dead ones.
        foreach (var monster in player.GetComponent<Player>().monsters)
        {
            monster.isSellToBoss = false;
        }

        foreach (var monster in enemy.GetComponent<Player>().monsters)
        {
            monster.isSellToBoss = false;
        }
    }


    /// <summary>
    /// 战斗函数检查 -1代表没有结果
    /// </summary>
    /// <returns></returns>
    private int GetVictory()
    {
        // Only one outcome is produced per call; -1 means the battle goes on.
        if (player.GetComponent<Player>().Hp <= 0 || enemy.GetComponent<Player>().Hp <= 0)
        {
            if (enemy.GetComponent<Player>().Hp <= 0) //胜利
            {
                print("游戏胜利");
                // A win raises the pass count, sends five stars to the counter, writes battle Hp
                // back to the lineup, and sets the level to the new pass count before granting
                // awards.
                PlayerFuBenBase.Instance.PassFuBenCount++;
                GetStarInFuBen(enemy.transform, 5);
                UpdateLineCardAttribute();
                PlayerBase.Instance.endlessBase.level = PlayerFuBenBase.Instance.PassFuBenCount;
                // pastMaxLevel only ever rises to the pass count.
                if (PlayerBase.Instance.endlessBase.pastMaxLevel <= PlayerFuBenBase.Instance.PassFuBenCount)
                {
                    PlayerBase.Instance.endlessBase.pastMaxLevel = PlayerFuBenBase.Instance.PassFuBenCount;
                }
                GetAward(PlayerBase.Instance.endlessBase.level);

                fightResult.transform.Find("Button/Text").GetComponent<Text>().text = "下一关";
                fightResult.transform.Find("Button/Image").gameObject.SetActive(false);
                fightResult.transform.Find("ShengLi").gameObject.SetActive(true);
                fightResult.transform.Find("ShiBai").gameObject.SetActive(false);

                StartCoroutine(FinishGame());
                // This save runs before the flying stars arrive; OnClickNextLevel saves again when
                // the scene is left.
                InitChapterStateNew();
                return 1;
            }
            else
            {
                print("游戏失败");
                // A defeat saves nothing here, so a revive reloads the state stored at the last
                // save.
                isFail = true;
                fightResult.transform.Find("Button/Text").GetComponent<Text>().text = "复活";
                fightResult.transform.Find("ShengLi").gameObject.SetActive(false);
                fightResult.transform.Find("ShiBai").gameObject.SetActive(true);
                fightResult.transform.Find("Button/Image").gameObject.SetActive(true);

                StartCoroutine(FinishGameFail());
                return 0;
            }
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 副本通关获取星星
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    IEnumerator ShowStarShan(int count)
    {
        // The local list hides the field of the same name, and count must be at most 3 because
        // only three star slots exist.
        List<GameObject> stars = new List<GameObject>();
        stars.Add(fightResult.transform.Find("star_1").gameObject);
        stars.Add(fightResult.transform.Find("star_2").gameObject);
        stars.Add(fightResult.transform.Find("star_3").gameObject);

        for (int i = 0; i < stars.Count; i++)
        {
            stars[i].transform.Find("Image").GetComponent<Animator>().enabled = false;
            stars[i].transform.Find("Image").gameObject.SetActive(false);
        }

        // Shows the first count stars 0.2 seconds apart, each with its own star1 to star3 sound.
        // The closing sound also plays when count is 0.
        for (int i = 0; i < count; i++)
        {
            stars[i].transform.Find("Image").GetComponent<Animator>().enabled = true;

            stars[i].transform.Find("Image").gameObject.SetActive(true);
            //注意播放胜利音效
            AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>($"Mp3/Effect/star{i + 1}"));
            yield return new WaitForSeconds(0.2f);
        }

        AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>($"Mp3/Effect/shengli"));
        yield return null;
    }

    private IEnumerator FinishGame()
    {
        // The level has already been raised when this runs, so the ad is cached after levels 6,
        // 11, 16 and so on.
        if ((PlayerBase.Instance.endlessBase.level - 1) % 5 == 0) 
        {
            TipsMgr.Instance.adController.FullVideoCached();
        }

        fightResult.transform.SetAsLastSibling();
        fightResult.SetActive(true);
        StartCoroutine(ShowStarShan(3));
        yield return null;
    }

    private IEnumerator FinishGameFail()
    {
        fightResult.transform.SetAsLastSibling();
        fightResult.SetActive(true);
        StartCoroutine(ShowStarShan(0));
        yield return null;
    }

    /// <summary>
    ///  发现对方战场上激活状态的卡牌
    /// </summary>
    /// <param name="go"></param>
    /// <param name="m_num"></param>
    /// <returns></returns>
    private Monster FindCard(GameObject go, int m_num)
    {
        // Picks the acting monster from the layer of slot m_num: slot 4 searches slots 3 to 5 and
        // returns the first one not flagged. Dead ones are flagged along the way.
        var layer = m_num / layerSize; //粗略分层从0开始
        Monster monster = null;

        for (int i = layer * layerSize; i < layer * layerSize + layerSize; i++) //只会找本层的卡牌
        {
            if (go.GetComponent<Player>().monsters[i].Hp <= 0)
            {
                go.GetComponent<Player>().monsters[i].isSellToBoss = true;
            }

            if (!go.GetComponent<Player>().monsters[i].isSellToBoss)
            {
                monster = go.GetComponent<Player>().monsters[i];
                break;
            }
        }

        // When every slot in the layer is flagged, the monster at m_num itself is returned, and
        // callers then check its Hp, flag and active state.
        if (monster == null)
        {
            return go.GetComponent<Player>().monsters[m_num];
        }
        else
        {
            return monster;
        }
    }

    /// <summary>
    /// 找到攻击对面的目标
    /// </summary>
    /// <param name="id"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    private GameObject FindTarget(int id, GameObject target)
    {
        // Returns the first living monster, in list order, from the same layer on the other side
        // (id 7 searches indexes 6 to 8), or null when that layer has none alive.
        int layer = id / layerSize;
        int count = 0;
        GameObject result = null;

        foreach (var monster in target.GetComponent<Player>().monsters)
        {
            if (count / layerSize == layer && monster.Hp > 0)
            {
                result = monster.cardgo;
                break;
            }

            count++;
        }

        return result;
    }

    /// <summary>
    ///  卡牌动作
    /// </summary>
    /// <param name="monster"></param>
    /// <param name="monsterType"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    private IEnumerator CardMoveAndHit(Monster monster, Monster.MonsterType monsterType, GameObject target)
    {
        GameObject cardGO = monster.cardgo;
        // Moving the card last among its siblings draws it above the others during the charge.
        cardGO.transform.SetAsLastSibling();
        Vector3 v3 = target.transform.position;
        float scale = 1.3f;
        // The stop point sits half the scaled card height above the target's centre for
        // self_boss_type and enemy_self_type, and below it otherwise: a rect height of 200 gives
        // 200 * 1.3 / 2 = 130 units.
        if (monsterType == Monster.MonsterType.self_boss_type || monsterType == Monster.MonsterType.enemy_self_type)
        {
            v3.y += cardGO.GetComponent<RectTransform>().rect.height * scale / 2;
        }
        else
        {
            v3.y -= cardGO.GetComponent<RectTransform>().rect.height * scale / 2;
        }


        cardGO.transform.localScale = new Vector3(scale, scale, scale);
        //攻击
        while ((cardGO.transform.position - v3).sqrMagnitude > 1000)
        {
            cardGO.transform.position = Vector3.MoveTowards(cardGO.transform.position, v3, speed * Time.deltaTime);
            yield return new WaitForSeconds(0.01f);
        }

        cardGO.transform.position = v3;

        PlayMusic(Resources.Load<AudioClip>("Mp3/ZhuangJi/撞击1"));

        //受到影响
        if (monsterType == Monster.MonsterType.enemy_boss_type || monsterType == Monster.MonsterType.self_boss_type)
        {
            target.GetComponent<Player>().DeductBlood(monster.Damage);
            PlayEffect(target, monster.Damage.ToString());
        }
        else
        {
            DeductBlood(false, target, monster);

            //反弹攻击效果
            monster.DeductBlood(target.GetComponent<Monster>().Damage);
        }

        // Returns to localTrf, which UpdateCardWithEnemy updates when enemy cards shift forward.
        v3 = monster.localTrf.position;
        //返回自己的位置
        while ((cardGO.transform.position - v3).sqrMagnitude > 1000)
        {
            cardGO.transform.position = Vector3.MoveTowards(cardGO.transform.position, v3, speed * Time.deltaTime);
            yield return new WaitForSeconds(0.01f);
        }

        cardGO.transform.position = v3;
        scale = 1f;
        cardGO.transform.localScale = new Vector3(scale, scale, scale);
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// 扣除血量
    /// </summary>
    /// <param name="isRealDame"></param>
    /// <param name="target"></param>
    /// <param name="monster"></param>
    private void DeductBlood(bool isRealDame, GameObject target, Monster monster)
    {
        // A card with a weapon passes through UpdateWeaponDamage before the damage is applied.
        if (monster.CardBase.GetWeaponBase() != null)
        {
            print(monster.gameObject + " " + monster.CardBase.GetWeaponBase().name);
            UpdateWeaponDamage(monster, target.GetComponent<Monster>());
        }

        target.GetComponent<Monster>().DeductBlood(monster.Damage);


        // Random.Range(0, 100) yields 0 to 99, and the heal fires when the roll is at most
        // Tone_xixue_f0, so a value of 10 heals on 11 rolls out of 100. The heal is half the
        // damage with integer division, so damage 7 heals 3.
        if (monster.CardBase.Tone_xixue_f0 > 0)
        {
            int val = Random.Range(0, 100);
            if (val <= monster.CardBase.Tone_xixue_f0)
            {
                monster.RecoverBlood(monster.Damage / 2);
            }
        }

        PlayEffect(target, monster.Damage.ToString());
    }
    
    /// <summary>
    ///  怪物死亡
    /// </summary>
    /// <param name="target"></param>
    /// <param name="isPlayer"></param>
    private void MonsterIsDie(Monster target, bool isPlayer)
    {
        // Only kills by the player's monsters drop stars, and they drop as many as the current
        // pass count, so pass 3 gives 3 stars per kill.
        int count = 0;
        if (isPlayer)
        {
            count = PlayerFuBenBase.Instance.PassFuBenCount;
        }

        if (target.Hp<=0)
        {
            print("怪物血量为0，星星+1");
            GetStarInFuBen(target.transform, count); //进行星星读取    
        }
    }

    /// <summary>
    /// 扣除血量
    /// </summary>
    /// <param name="myself">当前武器身上的怪物</param>
    /// <param name="target">受击武器的目标</param>
    private void UpdateWeaponDamage(Monster myself, Monster target)
    {
        var weapon = myself.CardBase.GetWeaponBase();
    }


    /// <summary>
    ///  播放攻击特效
    /// </summary>
    /// <param name="target"></param>
    /// <param name="damage"></param>
    private void PlayEffect(GameObject target, string damage)
    {
        // The single effect object jumps to each target, and both animations restart from time 0,
        // so consecutive hits replay them.
        effect.transform.position = target.transform.position;
        if (!effect.activeSelf)
        {
            effect.SetActive(true);
        }

        effect.transform.Find("Damage").GetComponent<Text>().text = "-" + damage;
        effect.transform.Find("Attack2").GetComponent<Animator>().Play("Attack2", 0, 0);
        effect.transform.Find("Damage").GetComponent<Animator>().Play("Attack2_DamageText", 0, 0);
    }


    /// <summary>
    ///  找到战场第y行的目标(已弃用)
    /// </summary>
    /// <param name="y"></param>
    /// <param name="tatgetMonster"></param>
    /// <returns></returns>
    private GameObject FindTarget(int y, List<Monster> tatgetMonster)
    {
        // Row y covers indexes y * 3 to y * 3 + 2; the result is the first active card in that
        // row, or null.
        int i = y * layerSize;
        int length = (y + 1) * layerSize;
        GameObject result = null;
        for (int j = i; j < length; j++)
        {
            if (tatgetMonster[j].cardgo.activeSelf)
            {
                result = tatgetMonster[j].cardgo;
                break;
            }
        }

        return result;
    }


    /// <summary>
    ///  更新阵地卡牌
    /// </summary>
    /// <param name="trf"></param>
    /// <param name="isEnemy"></param>
    private void UpdateCardWithAll(List<Transform> trf, bool isEnemy)
    {
        // Fewer than 15 transforms only produce a printed warning, and the build still goes ahead.
        if (trf.Count < 15)
        {
            print("初始化场景格子数量不够");
        }

        Player m_monsters;

        if (!isEnemy)
        {
            m_monsters = GameObject.Find("Canvas/Player").GetComponent<Player>();
        }
        else
        {
            m_monsters = GameObject.Find("Canvas/Enemy").GetComponent<Player>();
        }

        var list = pos_list;

        if (isEnemy)
        {
            // Enemy slots are generated here: only the third slot of each layer (indexes 2, 5, 8,
            // 11 and 14) gets a random marker from 1 to 29, since the int overload of Random.Range
            // excludes its upper bound.
            for (int i = 0; i < 15; i++)
            {
                if (i % layerSize == 2)
                {
                    int card_id = Random.Range(1, 30);
                    enemy_list.Add(card_id);
                }
                else
                {
                    enemy_list.Add(0);
                }
            }

            list = enemy_list;
        }

        int index = 0;
        foreach (var card_id in list)
        {
            // Empty slots still get a blank CardBase, so monster index equals slot index on both
            // sides.
            if (card_id == 0)
            {
                m_monsters.AddCard(new CardBase());
            }
            else
            {
                if (isEnemy)
                {
                    // Every enemy card is the same card with id 9999, and its attack and hp equal
                    // the pass count, so pass 12 gives 12/12; the random marker only means the
                    // slot is occupied.
                    var card_n = new CardBase();
                    card_n.level = 1;
                    card_n.name = "心魔";
                    card_n.cardrole = "心魔";
                    card_n.id = 9999;
                    card_n.attack = PlayerFuBenBase.Instance.PassFuBenCount;
                    card_n.hp = PlayerFuBenBase.Instance.PassFuBenCount;
                    print("添加卡牌");
                    m_monsters.AddCard(card_n);
                }
                else
                {
                    // Uses the CardBase of the board object in this exact slot, so each copy of
                    // the same card keeps its own stats.
                    m_monsters.AddCard(GetCardBaseInPlayer(card_id, index));
                }
            }

            index++;
        }
    }

    /// <summary>
    /// 更新对战怪物属性
    /// </summary>
    private void UpdateCardWithEnemy()
    {
        print("更新怪物属性");
        var enemyPlayer = GameObject.Find("Canvas/Enemy").GetComponent<Player>();
        print(enemyPlayer.monsters.Count);
        for (int i = 0; i < enemyPlayer.monsters.Count; i++)
        {
            int layer = i / layerSize;
            // Between rounds a dead enemy's slot is marked empty, and a monster whose forward slot
            // in the same layer is empty moves one slot ahead.
            if (enemyPlayer.monsters[i].Hp <= 0) //怪物位置信息清空
            {
                enemy_list[i] = 0;
            }

            // C# integer division truncates toward zero. For i = 3, frontLayer is 2 / 3 = 0 while
            // layer is 1, so cards never move across layers.
            int frontLayer = (i - 1) / layerSize;
            if (i - 1 >= 0 && enemy_list[i - 1] == 0 && layer == frontLayer) //山下位置前方没有怪物
            {
                enemy_list[i - 1] = enemy_list[i]; //交换卡牌陈列
                enemy_list[i] = 0;

                // Moving updates the screen position, localTrf and the list entry together, and
                // the two Monster entries swap places.
                enemyPlayer.monsters[i].transform.position = enemyTrfs[i - 1].position; //交换卡牌装载
                enemyPlayer.monsters[i].localTrf = enemyTrfs[i - 1];
                var temp = enemyPlayer.monsters[i - 1].gameObject;
                enemyPlayer.monsters[i - 1] = enemyPlayer.monsters[i];
                enemyPlayer.monsters[i] = temp.GetComponent<Monster>();
            }
        }

        for (int i = 0; i < 15; i++)
        {
            // Any third slot left empty after shifting is refilled with a new enemy card at full
            // pass-count stats, placed on its own transform and reactivated.
            if (i % layerSize == 2 && enemy_list[i] == 0) //第三行的卡牌可以随机生成
            {
                var card_n = new CardBase();
                card_n.level = 1;
                card_n.name = "心魔";
                card_n.cardrole = "心魔";
                card_n.id = 9999;
                card_n.attack = PlayerFuBenBase.Instance.PassFuBenCount;
                card_n.hp = PlayerFuBenBase.Instance.PassFuBenCount;
                enemyPlayer.monsters[i].CardBase = card_n;
                enemyPlayer.monsters[i].gameObject.transform.position = enemyTrfs[i].position;
                enemyPlayer.monsters[i].localTrf = enemyTrfs[i];
                enemyPlayer.monsters[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 获得卡牌内容
    /// </summary>
    /// <param name="id">卡牌的唯一识别码</param>
    /// <param name="pos_id">位置的索引，和位置上的卡牌相关</param>
    /// <returns></returns>
    private CardBase GetCardBaseInPlayer(int id, int pos_id)
    {
        CardBase cardBase = null;
        foreach (var card in cardInLineUp)
        {
            CardBase one_card = card.GetComponent<CardDragInLineUp>().cardBase;
            // Matching on both id and slot keeps two copies of one card apart; with no match the
            // result is null.
            if (one_card != null && one_card.id == id && card.GetComponent<CardDragInLineUp>().IndexOfId == pos_id)
            {
                cardBase = one_card;
                break;
            }
        }

        return cardBase;
    }


    public void OnClickStarGameWithLineUpFinish(GameObject info)
    {
        // The battle will not start while either auto-buy is running.
        if (GetComponent<AutoBuy>().IsBuy)
        {
            TipsMgr.Instance.SendErrorMes("请停止自动购买");
            return;
        }
        if (GetComponent<AutoBuyCard>().IsBuy)
        {
            TipsMgr.Instance.SendErrorMes("请停止自动购买");
            return;
        }
        
        SimpleSingle<DataBase>.Instance.isShowTips_XinMo = false;

        info.transform.Find("Content_cards").gameObject.SetActive(false);
        info.transform.Find("Button_star").gameObject.SetActive(false);
        info.transform.Find("Button_ref").gameObject.SetActive(false);
        // The player's monsters are built from the current board at this point, so later board
        // edits do not reach this battle.
        UpdateCardWithAll(selfTrfs, false);
        canvas.transform.Find("Formation").gameObject.SetActive(false);
        isFail = false;
        StartCoroutine(PlayGameInCard());
    }

    /// <summary>
    ///  阵容数组转为阵容列表
    /// </summary>
    /// <param name="tacticalBase"></param>
    public List<int> GetPosList(TacticalBase tacticalBase)
    {
        List<int> list = new List<int>();
        list.Add(tacticalBase.pos1);
        list.Add(tacticalBase.pos2);
        list.Add(tacticalBase.pos3);
        list.Add(tacticalBase.pos4);
        list.Add(tacticalBase.pos5);
        list.Add(tacticalBase.pos6);
        list.Add(tacticalBase.pos7);
        list.Add(tacticalBase.pos8);
        list.Add(tacticalBase.pos9);
        list.Add(tacticalBase.pos10);
        list.Add(tacticalBase.pos11);
        list.Add(tacticalBase.pos12);
        list.Add(tacticalBase.pos13);
        list.Add(tacticalBase.pos14);
        list.Add(tacticalBase.pos15);

        return list;
    }

    /// <summary>
    /// 将保存的阵型转化为阵型
    /// </summary>
    /// <param name="tacs">保存的阵容</param>
    /// <returns></returns>
    public TacticalBase GetTacticalBase(List<int> tacs)
    {
        // tacs must hold at least 15 entries; the saved id is fixed at 0.
        TacticalBase tacticalBase = new TacticalBase()
        {
            id = 0,
            pos1 = tacs[0],
            pos2 = tacs[1],
            pos3 = tacs[2],
            pos4 = tacs[3],
            pos5 = tacs[4],
            pos6 = tacs[5],
            pos7 = tacs[6],
            pos8 = tacs[7],
            pos9 = tacs[8],
            pos10 = tacs[9],
            pos11 = tacs[10],
            pos12 = tacs[11],
            pos13 = tacs[12],
            pos14 = tacs[13],
            pos15 = tacs[14]
        };

        return tacticalBase;
    }


    public void OnClickNextLevel(int s_id)
    {
        PlayerBase.Instance.isAtXinMo = false;
        // s_id 0 leaves for the main scene. LoadScene completes in a later frame, so the save
        // calls after it still run in this frame.
        if (s_id == 0)
        {
            Time.timeScale = 1;

            ReadDate.Instance.sceneName = "02_Main";

            UnityEngine.SceneManagement.SceneManager.LoadScene("100Loading");
            if (isFail)
            {
                InitChapterStateLose();
            }
            else
            {
                InitChapterStateNew();
            }
        }
        else
        {
            // Any other s_id either advances or revives, but only while the level is below
            // xinMoMax.
            if (PlayerBase.Instance.endlessBase.level < PlayerBase.xinMoMax)
            {
                if (isFail)
                {
                    // A revive is gated on a reward ad, and isPlayTV blocks repeat requests until
                    // the ad's callback runs.
                    if (!isPlayTV)
                    {
                        //播放广告
                        WaiteLookTv();
                    }
                    else
                    {
                        TipsMgr.Instance.SendErrorMes("广告播放中,请稍等");
                    }
                }
                else
                {
                    // A win saves and then reloads the battle scene through the loading scene,
                    // where Start reads the saved cards back.
                    InitChapterStateNew();
                    ReadDate.Instance.sceneName = "04_FightFuBen";
                    UnityEngine.SceneManagement.SceneManager.LoadScene("100Loading");
                }
            }
            else
            {
                SimpleSingle<ErrorMgr>.Instance.SendMes("挑战已经通关");
            }
        }
    }


    private void InitChapterStateNew()
    {
        PlayerBase.Instance.fuBenCards.Clear();
        // Copies the working CardBase references into the save, nulls included, so removed cards
        // stay as empty slots.
        foreach (var card in PlayerFuBenBase.Instance.cards)
        {
            PlayerBase.Instance.fuBenCards.Add(card);
        }

        PlayerBase.Instance.fuBenStars = PlayerFuBenBase.Instance.FuBenStar;
        PlayerBase.Instance.endlessBase.isFail = false;
        PlayerBase.Instance.endlessBase.isNotFirst = true;
        PlayerBase.Instance.Save();
    }

    private void InitChapterStateLose()
    {
        // A loss resets the run to level 1 with no cards and fuBenStar_None stars before saving.
        PlayerFuBenBase.Instance.PassFuBenCount = 1;
        PlayerBase.Instance.endlessBase.level = 1;
        PlayerBase.Instance.endlessBase.isFail = true;
        PlayerBase.Instance.endlessBase.isNotFirst = true;
        PlayerBase.Instance.fuBenCards.Clear();
        PlayerBase.Instance.fuBenStars = PlayerFuBenBase.Instance.fuBenStar_None;
        PlayerBase.Instance.Save();
    }

    //播放广告，进行复活
    private void WaiteLookTv()
    {
        // LookTV is passed as the callback, so the revive happens only when the ad controller
        // invokes it.
        TipsMgr.Instance.adController.LoadRewardAd(LookTV);
        isPlayTV = true;
    }

    //观看完成复活

    private void LookTV()
    {
        // Reloading the battle scene rebuilds the lineup from PlayerBase, which the defeat did not
        // overwrite.
        PlayerBase.Instance.endlessBase.isFail = false;
        ReadDate.Instance.sceneName = "04_FightFuBen";
        isPlayTV = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("100Loading");
    }
    
        
    #region APlay Tools

    /// <summary>
    ///  播放音效
    /// </summary>
    /// <param name="audioClip"></param>
    private void PlayMusic(AudioClip audioClip)
    {
        AudioMgr.AudioMgr.Instance.PlayAudio(audioClip);
    }
    #endregion
    
    #region Award

    /// <summary>
    ///  获得奖励
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private void GetAward(int level)
    {
        // Levels above xinMoMax grant nothing.
        if (PlayerBase.Instance.endlessBase.level > PlayerBase.xinMoMax)
        {
            return;
        }
        
        // The table is 0-based, so level 1 reads row 0; award_id is a comma-separated list of
        // AwardBases indexes.
        var xinMoBase = ReadDate.Instance.XinMoBases[PlayerBase.Instance.endlessBase.level - 1];
        
        List<AwardBase> awardBases = new List<AwardBase>();

        foreach (var s_aw in  xinMoBase.award_id.Split(','))
        {
            var i = int.Parse(s_aw);
            var awardBase = ReadDate.Instance.AwardBases[i];
            awardBases.Add(awardBase);
        }

        SendAwardWhitOdds(awardBases);
    }

    private List<AwardBase> temp_awards;

    /// <summary>
    ///  根据概率发放奖励
    /// </summary>
    /// <param name="awardBases"></param>
    /// <returns></returns>
    private void SendAwardWhitOdds(List<AwardBase> awardBases)
    {
        if (awardBases.Count <= 0)
        {
            return;
        }
        
        List<AwardBase> awardBases_reality = new List<AwardBase>();
        foreach (var c_aw in awardBases)
        {
            // Random.Range(1, 101) rolls 1 to 100, and an award is granted when odds exceed the
            // roll, so odds 30 succeed on rolls 1 to 29.
            var result= Random.Range(1, 101);
            if (c_aw.odds>result)
            {
                awardBases_reality.Add(c_aw);
            }
        }

        temp_awards = awardBases_reality;
        
        GiveAward(awardBases_reality);
    }
    

    /// <summary>
    /// 给予奖励内容
    /// </summary>
    /// <param name="awardBases"></param>
    /// <returns></returns>
    private void GiveAward(List<AwardBase> awardBases)
    {
        if (awardBases.Count <= 0)
        {
            return;
        }
        
        List<PropBase> propBases = new List<PropBase>();

        // Each award looks up its prop by prop_id and adds value units of it to the player before
        // anything is shown.
        foreach (var aw in awardBases)
        {
            var pb = ReadDate.Instance.PropBases[aw.prop_id];
            propBases.Add(pb);
            //写入奖励
            PlayerBase.Instance.AddProp(pb.id,aw.value);
        }

        StartCoroutine(ShowAwardProp(awardBases));
    }


    private IEnumerator ShowAwardProp(List<AwardBase> awards)
    {
        Transform awardsTrf = fightResult.transform.Find("awards");
        foreach (var aw in awards)
        {
            // IndexOf gives the award's position in the list, which selects the pooled entry; new
            // entries are created only when the pool is too short.
            int index = awards.IndexOf(aw);
            if (award_props.Count <= index)
            {
                var temp_prop = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tips/award"),
                    awardsTrf);
                temp_prop.AddComponent<AwardInfo>();
                award_props.Add(temp_prop);
            }

            award_props[index].GetComponent<AwardInfo>().AwardBase = aw;
            yield return new WaitForSeconds(0.05f);
        }

        // Pooled entries beyond this award count are hidden.
        for (int i = awards.Count; i < award_props.Count; i++)
        {
            award_props[i].SetActive(false);
        }

        yield return null;
    }
    #endregion
    
    #region ShowAward

    /// <summary>
    /// 展示当前可以获得的奖励
    /// 显示规则以关卡下一关的奖励为主
    /// </summary>
    private void OnClickDesButton()
    {
        var show_award = canvas.transform.Find("ShuoMing").gameObject;
        show_award.transform.Find("name").GetComponent<Text>().text = "挑战心魔";
            
        var ShowTrf = show_award.transform.Find("Awards/Scroll View/Viewport/Content");
            
        // Reads row level rather than level - 1, which shows the rewards of the next level.
        var cur_xinMoBase = ReadDate.Instance.XinMoBases[PlayerBase.Instance.endlessBase.level];
        List<AwardBase> awardBases = new List<AwardBase>();
        foreach (var s_aw in  cur_xinMoBase.award_id.Split(','))
        {
            var i = int.Parse(s_aw);
            var awardBase = ReadDate.Instance.AwardBases[i];
            awardBases.Add(awardBase);
        }

        ShowAward(ShowTrf, awardBases);
        show_award.transform.SetAsLastSibling();
        show_award.SetActive(true);
    }

    private List<GameObject> award_props_des = new List<GameObject>();

    public void ShowAward(Transform trf, List<AwardBase> awards)
    {
        foreach (var aw in awards)
        {
            int index = awards.IndexOf(aw);
            if (award_props_des.Count <= index)
            {
                var temp_prop = Instantiate(Resources.Load<GameObject>("Prefabs/Des_award"),
                    trf);
                temp_prop.AddComponent<AwardInfo>();
                award_props_des.Add(temp_prop);
            }

            // Each pooled entry is reparented to trf, so the pool follows whatever container the
            // caller passes.
            award_props_des[index].transform.SetParent(trf);
            award_props_des[index].GetComponent<AwardInfo>().AwardBase = aw;
        }

        for (int i = awards.Count; i < award_props_des.Count; i++)
        {
            award_props_des[i].SetActive(false);
        }
    }

    #endregion

    #region AutoBuy


    /// <summary>
    /// 点击启动自动购买按钮时的UI
    /// </summary>
    private void OnClickAutoBuy()
    {
        // Toggles auto-buy; starting it also begins buying at once, and stopping it only changes
        // the label.
        GetComponent<AutoBuy>().IsBuy = !GetComponent<AutoBuy>().IsBuy;
        if (GetComponent<AutoBuy>().IsBuy)
        {
            canvas.transform.Find("Formation/BuyAuto/Text").GetComponent<Text>().text = "取消自动购买";
            GetComponent<AutoBuy>().BuyCardStar();
        }
        else
        {
            canvas.transform.Find("Formation/BuyAuto/Text").GetComponent<Text>().text = "启用自动购买";
        }
    }

    private void OnClickAutoBuyCard()
    {
        GetComponent<AutoBuyCard>().IsBuy = !GetComponent<AutoBuyCard>().IsBuy;
        if (GetComponent<AutoBuyCard>().IsBuy)
        {
            canvas.transform.Find("Formation/BuyAutoCard/Text").GetComponent<Text>().text = "取消自动购买";
            GetComponent<AutoBuyCard>().BuyCardStar();
        }
        else
        {
            canvas.transform.Find("Formation/BuyAutoCard/Text").GetComponent<Text>().text = "启用自动购买";
        }
    }

    public void AutoBuyCardEnd()
    {
        // Goes through OnClickAutoBuy, so it flips the AutoBuy component's state and label, not
        // AutoBuyCard's.
        OnClickAutoBuy();
    }

    #endregion
}
