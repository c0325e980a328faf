/*
 * Runs one dungeon fight scene: the player arranges owned cards into fifteen formation slots, sees
 * bond bonuses recomputed as the formation changes, then watches an automatic turn-based battle
 * against a fixed enemy formation and collects rewards. Start, with an optional intro dialogue,
 * leads to FinishNewHand_F, which builds the roster list and the placed cards from
 * PlayerBase.Instance.card_tactical and then runs StartGame to lay out the enemy side. Drags,
 * swaps and one-key placement rewrite card_tactical first and then call UpdateLineUpCard, which
 * creates any missing placed cards and reruns the bond calculation; unloading reruns the bond
 * calculation directly. The start handler builds the player side and runs PlayGameInCard, which
 * repeats rounds of fifteen turns until GetVictory reports a result, after which FinishGame shows
 * dialogue, stars and rewards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;

using UnityEngine.Events;
using Dialogue;
using AudioMgr;

/// <summary>
/// One component holds both the formation editing and the battle state, so the lists and objects
/// below are shared by both phases.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Scene slots for each side; UpdateCardWithAll only checks that the list it gets has at least
    /// fifteen entries and logs when it has fewer.
    /// </summary>
    public List<Transform> enemyTrfs;
    public List<Transform> selfTrfs;

    public Transform myTrfF;
    public Transform enemyTrfF;

    public List<GameObject> enemy_card;
    public List<GameObject> self_card;

    /// <summary>
    /// Instantiated over the canvas in Start, and only while the new-hand state equals
    /// isFinishNewHand_3.
    /// </summary>
    public GameObject NewHands_3;
    public Camera _camera;

    /// <summary>
    /// Player components of the two sides, found by name in StartGame; PlayGameInCard, GetVictory,
    /// FindCard and InitPlayerSellState all read them, so the battle must not start before
    /// StartGame has run.
    /// </summary>
    private GameObject player;
    private GameObject enemy;

    /// <summary>
    /// A single damage popup, created hidden in Start and moved and reused by PlayEffect for every
    /// hit.
    /// </summary>
    private GameObject effect;
    /// <summary>
    /// Prefab for roster entries; cardShowTemp on the next line is the prefab for placed formation
    /// cards.
    /// </summary>
    private GameObject cardShow;
    private GameObject cardShowTemp;
    private GameObject canvas;
    /// <summary>
    /// Content transform of the roster scroll list, set in UpdateCard and resized by SetCardActive.
    /// </summary>
    private Transform cardTrfF;
    /// <summary>
    /// Roster entries with CardDrag, one per owned card; a placed card keeps its entry here, only
    /// hidden.
    /// </summary>
    private List<GameObject> cards = new List<GameObject>();
    /// <summary>
    /// Placed formation cards with CardDragInLineUp, whose IndexOfId is the zero-based slot index
    /// into the fifteen-entry position list.
    /// </summary>
    public List<GameObject> cardInLineUp = new List<GameObject>();
    /// <summary>
    /// Bond icons under buffs_pos; UpdateCardInLineAttribute hides all of them and UpdateCardFetter
    /// re-shows those still active.
    /// </summary>
    private List<GameObject> buff = new List<GameObject>();

    /// <summary>
    /// Pool of reward entries on the result panel, reused by index across calls to ShowAwardProp.
    /// </summary>
    private List<GameObject> award_props = new List<GameObject>();
    /// <summary>
    /// Bonds whose hint popup has already been shown; a bond is announced only when it enters this
    /// list, and bonds that were inactive in the latest pass are dropped so they are announced
    /// again if they come back.
    /// </summary>
    private List<FetterBase> temp_fetterBases = new List<FetterBase>();
    /// <summary>
    /// Bonds found active during the current UpdateCardInLineAttribute pass; cleared at the start
    /// of each pass.
    /// </summary>
    private List<FetterBase> temp_fetterBases_record = new List<FetterBase>();

    /// <summary>
    /// Separate pool of reward entries for the dungeon description panel, used by ShowAward.
    /// </summary>
    private List<GameObject> award_props_des = new List<GameObject>();

    #region 战斗结果

    public GameObject fightResult;
    private GameObject buff_Hint;
    private GameObject buffs_pos;
    /// <summary>
    /// Card travel speed in world units per second, passed to Vector3.MoveTowards in
    /// CardMoveAndHit.
    /// </summary>
    private int speed = 5000;

    #endregion

    void Awake()
    {
        // At 30 frames per second each frame lasts longer than the 0.01 s waits used by the
        // coroutines below, so those loops resume about once per frame.
        Application.targetFrameRate = 30;

        ReadDate.Instance.windowType = WindowType.FightType;
    }

    void Start()
    {
        #region 布局

        canvas = GameObject.Find("Canvas");
        // The Time button cycles the battle speed; its label shows the speed stored in ReadDate,
        // which carries over between fights.
        canvas.transform.Find("Time").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickAddTimeSpeed);
        canvas.transform.Find("Time/Text").GetComponent<Text>().text = "X" + ReadDate.Instance.time_speed;

        // One-key placement is offered only with at least fifteen owned cards and more than one
        // cleared dungeon.
        if (PlayerBase.Instance.cardBases.Count < 15 || PlayerBase.Instance.dungeonBases.Count <= 1)
        {
            canvas.transform.Find("StarGame/YiJianShangZhen").gameObject.SetActive(false);
        }
        else
        {
            canvas.transform.Find("StarGame/YiJianShangZhen").gameObject.SetActive(true);
        }

        GameObject _effect = Resources.Load<GameObject>("Effects/DamageEff");
        Transform effTrf = GameObject.Find("Canvas/Effects").transform;
        effect = GameObject.Instantiate<GameObject>(_effect, effTrf);
        effect.SetActive(false);

        cardShow = Resources.Load<GameObject>("Prefabs/Card_Show");
        cardShowTemp = Resources.Load<GameObject>("Prefabs/Card_Monster");

        // Dungeon id 1 plays the intro: cloud overlay and wait screen on top, roster, start and
        // speed controls hidden, and FinishYun finishes setup after the dialogue; other dungeons
        // go straight to FinishNewHand_F.
        if (ReadDate.Instance.dungeonBase.id == 1)
        {
            canvas.transform.Find("Yun").gameObject.SetActive(true);
            canvas.transform.Find("waite").gameObject.SetActive(true);
            canvas.transform.Find("Formation/Content_cards").gameObject.SetActive(false);
            canvas.transform.Find("Yun").SetAsLastSibling();
            canvas.transform.Find("StarGame").gameObject.SetActive(false);
            canvas.transform.Find("Time").gameObject.SetActive(false);
            StartCoroutine(FinishYun());
        }
        else
        {
            canvas.transform.Find("StarGame").gameObject.SetActive(true);
            FinishNewHand_F();
        }

        // Uses the MyButton already on the one-key object rather than adding one, and registers it
        // in both branches.
        canvas.transform.Find("StarGame/YiJianShangZhen").GetComponent<MyButton>().onClick.AddListener(OnClickAKeyToTheBattle);

        TipsMgr.Instance.ButtonMaskIsClick();
        if (PlayerNewHandsType.isFinishNewHand_3 == PlayerBase.Instance.playerNewHandsType)
        {
            //新手引导场景演示
            GameObject.Instantiate(NewHands_3, canvas.transform);
        }

        // Reaching this fight with new-hand state 11 advances it to 12.
        if (PlayerNewHandsType.isFinishNewHand_11 == PlayerBase.Instance.playerNewHandsType)
        {
            PlayerBase.Instance.playerNewHandsType = PlayerNewHandsType.isFinishNewHand_12;
        }

        //PlayAudio
        AudioMgr.AudioMgr.Instance.PlayAudioWithMusic(Resources.Load<AudioClip>("Mp3/zhandoubeijing"));

        #endregion
    }

    /// <summary>
    /// Waits 1.2 s after the intro overlay appears, shows the dungeon's opening dialogue, and
    /// finishes setup only when that dialogue calls back.
    /// </summary>
    IEnumerator FinishYun()
    {
        yield return new WaitForSeconds(1.2f);
        DialogueMgr.Instance.Show(ReadDate.Instance.dungeonBase.f_dialogue_id, () =>
        {
            FinishNewHand_F();
        });
    }

    /// <summary>
    /// Common end point of both Start branches: restores the controls hidden by the intro, builds
    /// the option panel, the roster and the placed cards, then lays out the enemy side.
    /// </summary>
    void FinishNewHand_F()
    {
        canvas.transform.Find("Time").gameObject.SetActive(true);
        canvas.transform.Find("Formation/Content_cards").gameObject.SetActive(true);
        canvas.transform.Find("waite").gameObject.SetActive(false);
        canvas.transform.Find("Yun").gameObject.SetActive(false);

        if (ReadDate.Instance.dungeonBase.id == 1)
        {
            canvas.transform.Find("CardTemp/Mask1").gameObject.SetActive(true);
        }

        // option must exist before UpdateLineUpCard runs, because that method shows or hides it.
        option = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/Fight/Option"), canvas.transform);
        // The exit button passes 0 to OnClickNextLevel, which returns to the main scene.
        option.transform.Find("Image/exit").gameObject.AddComponent<MyButton>().onClick.AddListener(() => { OnClickNextLevel(0); });
        option.transform.Find("Image/des").gameObject.AddComponent<MyButton>().onClick.AddListener(() => { OnClickDesButton(); });
        option.transform.Find("Image/music").gameObject.AddComponent<MyButton>().onClick.AddListener(() => { TipsMgr.Instance.ShowSheZhi(); });

        UpdateCard();
        UpdateLineUpCard();

        StartCoroutine(StartGame());
    }

    /// <summary>
    /// Comparison for List.Sort that orders cards by SortLevel from highest to lowest; equal levels
    /// return 0, so ties keep no guaranteed order.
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

    //加载所有卡牌
    private void UpdateCard()
    {
        // Builds one roster entry per owned card after sorting, hiding entries whose card already
        // sits in the formation.
        cardTrfF = canvas.transform.Find("Formation/Content_cards/Viewport/Content");
        int level = ReadDate.Instance.dungeonBase.id;

        foreach (var item in PlayerBase.Instance.cardBases)
        {
            // SortLevel is hp plus attack, so hp 120 and attack 30 give 150, which sorts ahead of
            // a card with 100.
            item.SortLevel = item.hp + item.attack;
        }
        // Sorts the shared PlayerBase list in place, so later readers of cardBases, including
        // OnClickAKeyToTheBattle, see this order.
        PlayerBase.Instance.cardBases.Sort(SortByCard);

        foreach (CardBase card in PlayerBase.Instance.cardBases)
        {
            GameObject card_go = GameObject.Instantiate<GameObject>(cardShow, cardTrfF);
            card_go.SetActive(true);
            card_go.AddComponent<CardDrag>();
            card_go.GetComponent<CardDrag>().CardBase = card;
            // IndexOfId is the card's position in the list just sorted; IndexOf returns the first
            // matching entry.
            card_go.GetComponent<CardDrag>().IndexOfId = PlayerBase.Instance.cardBases.IndexOf(card);

            Sprite role = Resources.Load<Sprite>("Images/Cards/" + card.cardrole);
            Sprite kuang = Resources.Load<Sprite>("Images/Cards/" + card.cardkuang);

            card_go.transform.Find("Card_BG/role").GetComponent<Image>().sprite = role;
            card_go.transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = kuang;

            //阵法加载和点击出阵时候刷新阵法
            foreach (int card_Id in GetPosList(PlayerBase.Instance.card_tactical))
            {
                // A card found in card_tactical is hidden in the roster, so each card shows either
                // in the list or in the formation.
                if (card_Id == card.id)
                {
                    card_go.SetActive(false);
                    break;
                }
            }

            cards.Add(card_go);

            // With more than five entries the fitter is enabled so the content grows and the list
            // can scroll; SetCardActive disables it again when fewer than six stay visible.
            if (cards.Count > 5)
            {
                cardTrfF.GetComponent<ContentSizeFitter>().enabled = true;
            }
        }

    }
    //加载上阵卡牌
    private void UpdateLineUpCard()
    {
        // Creates a placed card for each occupied slot that has no CardDragInLineUp with that slot
        // index yet, so existing placed cards stay and only new ones appear; after ChangeCardPos
        // fills slot 4, only row 3 gets a new object.
        List<int> cardIdList = GetPosList(PlayerBase.Instance.card_tactical);
        int lineUpCount = 0;

        for (int row = 0; row < cardIdList.Count; row++)
        {
            // Slot values are card ids and 0 marks an empty slot; lineUpCount counts the occupied
            // ones.
            if (cardIdList[row] > 0)
            {
                lineUpCount++;
                bool isLoad = false;
                foreach (GameObject posGo in cardInLineUp)
                {
                    if (posGo.GetComponent<CardDragInLineUp>().IndexOfId == row)
                    {
                        isLoad = true;       //查询目标是否存在
                        break;
                    }
                }

                if (!isLoad)
                {
                    //上阵卡牌和场景布局
                    string name = "Formation/Content_lineup/" + (row + 1);
                    Vector3 pos = canvas.transform.Find(name).transform.position;
                    // Positioned on the child of Content_lineup named row + 1, since those anchors
                    // are named 1 to 15.
                    var lineUpCard = GameObject.Instantiate<GameObject>(cardShowTemp, pos, Quaternion.identity, canvas.transform.Find("Formation/CardLineUp"));
                    lineUpCard.AddComponent<CardDragInLineUp>();
                    cardInLineUp.Add(lineUpCard);

                    // The placed card refers to the same CardBase object as PlayerBase, so bond
                    // tones written later land on the player's card data itself.
                    foreach (var card in PlayerBase.Instance.cardBases)
                    {
                        if (card.id == cardIdList[row])
                        {
                            lineUpCard.GetComponent<CardDragInLineUp>().cardBase = card;
                            lineUpCard.GetComponent<CardDragInLineUp>().IndexOfId = row;
                            break;
                        }
                    }
                }
            }
        }

        //判断出战位子是否充足
        if (ReadDate.Instance.dungeonBase.id == 1)
        {
            // In the intro dungeon the option panel stays hidden and starting is allowed only once
            // five or more slots are filled, swapping Mask1 for Mask2.
            option.SetActive(false);
            if (lineUpCount >= 5)
            {
                canvas.transform.Find("CardTemp/Mask1").gameObject.SetActive(false);
                canvas.transform.Find("CardTemp/Mask2").gameObject.SetActive(true);
                canvas.transform.Find("StarGame").gameObject.SetActive(true);
            }
            else
            {
                canvas.transform.Find("CardTemp/Mask1").gameObject.SetActive(true);
                canvas.transform.Find("CardTemp/Mask2").gameObject.SetActive(false);
                canvas.transform.Find("StarGame").gameObject.SetActive(false);
            }
        }
        else
        {
            option.SetActive(true);
        }

        // Bond bonuses are recalculated before each placed card redraws its stats.
        UpdateCardInLineAttribute();
        UpdateCardInLine();
    }

    /// <summary>
    /// Redraws every placed card; the print only writes its CardBase to the log.
    /// </summary>
    private void UpdateCardInLine()
    {
        foreach (var item in cardInLineUp)
        {
            item.GetComponent<CardDragInLineUp>().UpdateMes();
            print(item.GetComponent<CardDragInLineUp>().cardBase);

        }
    }
    /// <summary>
    /// Recalculates all six bonds from cardInLineUp and writes each bond's bonus into every placed
    /// card's CardBase, or zero when the bond is inactive. Each active bond goes through
    /// UpdateCardFetter, which records it and re-shows its icon; afterwards bonds not recorded in
    /// this pass leave temp_fetterBases.
    /// </summary>
    private void UpdateCardInLineAttribute()
    {
        print("更新卡牌羁绊属性");
        // Icons start hidden; only the icons of bonds active in this pass are enabled again.
        foreach (var item in buff)
        {
            item.SetActive(false);
        }

        // Each value is -1 when the bond is inactive; otherwise it is the lowest level among the
        // bond's placed members, or for bond 5 usually the number of its members placed.
        int fetterLevel0 = JianCeHaveFetter(0);
        int fetterLevel1 = JianCeHaveFetter(1);
        int fetterLevel2 = JianCeHaveFetter(2);
        int fetterLevel3 = JianCeHaveFetter(3);
        int fetterLevel4 = JianCeHaveFetter(4);
        int fetterLevel5 = JianCeHaveFetter(5);
        temp_fetterBases_record.Clear();
        if (fetterLevel0 != -1)
        {
            foreach (var item in cardInLineUp)
            {
                var card = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(0, card.id);
                // The bonus is (level - 1) * ratio + basics, so level 3, ratio 5 and basics 10
                // give 20; it is written to every placed card, not only to bond members.
                int tone_xixue = (fetterLevel0 - 1) * ReadDate.Instance.FetterBases.simple_fetter[0].ratio + ReadDate.Instance.FetterBases.simple_fetter[0].basics;
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_xixue_f0 = tone_xixue;
            }
            UpdateCardFetter(0);
        }
        else
        {
            foreach (var item in cardInLineUp)
            {
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_xixue_f0 = 0;
            }
        }
        // Bonds 1 to 4 repeat the same pattern, each with its own tone field and table row.
        if (fetterLevel1 != -1)
        {
            foreach (var item in cardInLineUp)
            {
                var card = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(1, card.id);
                int tone_Attack = (fetterLevel1 - 1) * ReadDate.Instance.FetterBases.simple_fetter[1].ratio + ReadDate.Instance.FetterBases.simple_fetter[1].basics;
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f1 = tone_Attack;
            }
            UpdateCardFetter(1);
        }
        else
        {
            foreach (var item in cardInLineUp)
            {
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f1 = 0;
            }
        }
        if (fetterLevel2 != -1)
        {
            foreach (var item in cardInLineUp)
            {
                var card = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(2, card.id);
                int tone_hp = (fetterLevel2 - 1) * ReadDate.Instance.FetterBases.simple_fetter[2].ratio + ReadDate.Instance.FetterBases.simple_fetter[2].basics;
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f2 = tone_hp;
            }
            UpdateCardFetter(2);
        }
        else
        {
            foreach (var item in cardInLineUp)
            {
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f2 = 0;
            }
        }
        if (fetterLevel3 != -1)
        {
            foreach (var item in cardInLineUp)
            {
                var card = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(3, card.id);
                int tone_hp2 = (fetterLevel3 - 1) * ReadDate.Instance.FetterBases.simple_fetter[3].ratio + ReadDate.Instance.FetterBases.simple_fetter[3].basics;
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f3 = tone_hp2;
            }
            UpdateCardFetter(3);
        }
        else
        {
            foreach (var item in cardInLineUp)
            {
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_hp_f3 = 0;
            }
        }
        if (fetterLevel4 != -1)
        {
            foreach (var item in cardInLineUp)
            {
                var card = item.GetComponent<CardDragInLineUp>().cardBase;
                JianCeIsFetterHaveContainCardId(4, card.id);
                int tone_Attack2 = (fetterLevel4 - 1) * ReadDate.Instance.FetterBases.simple_fetter[4].ratio + ReadDate.Instance.FetterBases.simple_fetter[4].basics;
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f4 = tone_Attack2;
            }
            UpdateCardFetter(4);
        }
        else
        {
            foreach (var item in cardInLineUp)
            {
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f4 = 0;
            }
        }

        // Bond 5 also needs a non-zero value, because JianCeHaveFetter never returns -1 for it and
        // returns 0 when none of its members are placed.
        if (fetterLevel5 != -1 && fetterLevel5 != 0)
        {
            foreach (var item in cardInLineUp)
            {
                var card = item.GetComponent<CardDragInLineUp>().cardBase;
                if (JianCeIsFetterHaveContainCardId(5, card.id))
                {
                    print("羁绊特效展开，暂时关闭");
                }
                int basics = ReadDate.Instance.FetterBases.simple_fetter[5].basics;

                // This bonus grows with the count: basics 2 and count 3 give (2 + 2) * 3 / 2 + 2 =
                // 8, with integer division applied after the multiplication.
                int tone_Attack3 = ((basics + (fetterLevel5 - 1)) * fetterLevel5 / 2) + basics;
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f5 = tone_Attack3;
            }
            UpdateCardFetter(5);
        }
        else
        {
            foreach (var item in cardInLineUp)
            {
                item.GetComponent<CardDragInLineUp>().cardBase.Tone_attack_f5 = 0;
            }
        }
        // Removes bonds not recorded in this pass; the index steps back after each removal so the
        // element that shifts into the same index is not skipped.
        for (int i = 0; i < temp_fetterBases.Count; i++)
        {
            if (!temp_fetterBases_record.Contains(temp_fetterBases[i]))
            {
                temp_fetterBases.RemoveAt(i);
                i--;
            }
        }
        // Final redraw once all tones are set.
        foreach (var item in cardInLineUp)
        {
            item.GetComponent<CardDragInLineUp>().UpdateMes();
        }
    }

    /// <summary>
    /// True when c_id appears in the bond's comma-separated card_id text; each piece goes through
    /// int.Parse, so a piece that is not a number throws FormatException.
    /// </summary>
    private bool JianCeIsFetterHaveContainCardId(int id, int c_id)
    {
        string[] id_s = ReadDate.Instance.FetterBases.simple_fetter[id].card_id.Split(',');
        foreach (string i in id_s)
        {
            if (int.Parse(i) == c_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows one active bond: records it for this pass, pops the named hint the first time it
    /// becomes active, finds or creates its icon under buffs_pos, and sets the icon's sprite and
    /// value. The sprite is loaded by the bond's localized name, and a missing sprite throws after
    /// the icon has been filled.
    /// </summary>
    private void UpdateCardFetter(int id)
    {
        print("展示卡牌属性" + id);

        var basicsValue = 0;
        FetterBase fetterBase = ReadDate.Instance.FetterBases.simple_fetter[id];
        if (!temp_fetterBases_record.Contains(fetterBase))
        {
            temp_fetterBases_record.Add(fetterBase);
        }
        if (!temp_fetterBases.Contains(fetterBase))
        {
            temp_fetterBases.Add(fetterBase);

            // The hint popup and, below, the icon container are created on first use and reused
            // afterwards.
            if (buff_Hint == null)
            {
                GameObject buff_Hint_go = Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Buff/DachengHint");
                buff_Hint = GameObject.Instantiate<GameObject>(buff_Hint_go, canvas.transform);
                buff_Hint.SetActive(false);
            }
            buff_Hint.transform.Find("Text").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name));
            buff_Hint.SetActive(true);
        }

        if (buffs_pos == null)
        {
            GameObject buffs_pos_go = Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Buff/Buff");
            buffs_pos = GameObject.Instantiate(buffs_pos_go, canvas.transform.Find("StarGame"));
        }

        // Icons are matched by FetterBase.id, so each bond keeps one icon object across
        // recalculations.
        GameObject buff_go = null;
        foreach (var item in buff)
        {
            if (item.GetComponent<JiBanHintInfo>().FetterBase.id == fetterBase.id)
            {
                buff_go = item;
                item.SetActive(true);
                break;
            }
        }



        if (buff_go == null)
        {
            buff_go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/FuBenFight/Buff/JiBanHint"), buffs_pos.transform);
            buff_go.AddComponent<JiBanHintInfo>();
        }
        buff_go.GetComponent<JiBanHintInfo>().FetterBase = fetterBase;

        Sprite buffSprite = Resources.Load<Sprite>("Images/Buff/" + SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.name)));
        // Bond ids 1 to 6 map to table rows 0 to 5; ids 1 to 5 display the same (level - 1) *
        // ratio + basics value as the tone.
        switch (fetterBase.id)
        {
            case 1:
                {
                    int fetterLevel = JianCeHaveFetter(0);
                    if (fetterLevel != -1)
                    {
                        basicsValue = ((fetterLevel - 1) * ReadDate.Instance.FetterBases.simple_fetter[0].ratio + ReadDate.Instance.FetterBases.simple_fetter[0].basics);
                    }
                }
                break;
            case 2:
                {
                    int fetterLevel = JianCeHaveFetter(1);
                    if (fetterLevel != -1)
                    {
                        basicsValue = ((fetterLevel - 1) * ReadDate.Instance.FetterBases.simple_fetter[1].ratio + ReadDate.Instance.FetterBases.simple_fetter[1].basics);
                    }
                }
                break;
            case 3:
                {
                    int fetterLevel = JianCeHaveFetter(2);
                    if (fetterLevel != -1)
                    {
                        basicsValue = ((fetterLevel - 1) * ReadDate.Instance.FetterBases.simple_fetter[2].ratio + ReadDate.Instance.FetterBases.simple_fetter[2].basics);
                    }
                }
                break;
            case 4:
                {
                    int fetterLevel = JianCeHaveFetter(3);
                    if (fetterLevel != -1)
                    {
                        basicsValue = ((fetterLevel - 1) * ReadDate.Instance.FetterBases.simple_fetter[3].ratio + ReadDate.Instance.FetterBases.simple_fetter[3].basics);
                    }
                }
                break;
            case 5:
                {
                    int fetterLevel = JianCeHaveFetter(4);
                    if (fetterLevel != -1)
                    {
                        basicsValue = ((fetterLevel - 1) * ReadDate.Instance.FetterBases.simple_fetter[4].ratio + ReadDate.Instance.FetterBases.simple_fetter[4].basics);
                    }
                }
                break;
            case 6:
                {
                    int fetterLevel = JianCeHaveFetter(5);
                    if (fetterLevel != -1)
                    {
                        // Id 6 displays (count - 1) * count / 2, so a count of 4 shows 6 and a
                        // count of 0 shows 0.
                        basicsValue = ((fetterLevel - 1) * fetterLevel / 2);
                    }
                }
                break;
        }


        Image image = buff_go.transform.Find("Buff").GetComponent<Image>();
        image.sprite = buffSprite;
        buff_go.transform.Find("Buff/value").GetComponent<Text>().text = "+" + basicsValue;
        if (buffSprite == null)
        {
            throw new Exception("获取BUFF图片错误");
        }

        buff.Add(buff_go);
        // UpShuXing is switched on, every placed card redraws, and it is switched off again, all
        // within the same frame.
        foreach (var item in cardInLineUp)
        {
            item.transform.Find("UpShuXing").gameObject.SetActive(true);
        }
        foreach (var item in cardInLineUp)
        {
            item.GetComponent<CardDragInLineUp>().UpdateMes();
        }
        foreach (var item in cardInLineUp)
        {
            item.transform.Find("UpShuXing").gameObject.SetActive(false);
        }

        // Hides the hint 0.8 s later; each call schedules its own hide.
        Invoke("DelayBuffHint", 0.8f);
    }
    /// <summary>
    /// Invoked by name from UpdateCardFetter to close the bond hint.
    /// </summary>
    void DelayBuffHint()
    {
        if (buff_Hint != null)
        {
            buff_Hint.SetActive(false);
        }
    }
    /// <summary>
    /// Counts placed cards whose id is in the bond's Cards_id, so a member placed twice counts
    /// twice. When the count equals the member count, or always for bond 5, returns
    /// GetFetterAttribute; otherwise -1. A three-member bond with two members placed gives -1.
    /// </summary>
    private int JianCeHaveFetter(int fetter_id)
    {
        FetterBase fetterBase = ReadDate.Instance.FetterBases.simple_fetter[fetter_id];
        int count = 0;
        List<GameObject> cards = new List<GameObject>();

        foreach (var id in fetterBase.Cards_id)
        {
            foreach (var card in cardInLineUp)
            {
                if (id == card.GetComponent<CardDragInLineUp>().cardBase.id)
                {
                    count++;
                    cards.Add(card);
                }
            }

        }

        if (fetterBase.Cards_id.Count == count || fetter_id == 5)
        {
            return GetFetterAttribute(cards, fetter_id);
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Bond 5 reports how many members are placed while that is no more than its member count;
    /// every other bond, and bond 5 beyond that count, reports the lowest level among the matched
    /// cards.
    /// </summary>
    private int GetFetterAttribute(List<GameObject> cards, int fetter_id)
    {
        if (fetter_id == 5 && cards.Count <= ReadDate.Instance.FetterBases.simple_fetter[fetter_id].Cards_id.Count)
        {
            return cards.Count;
        }
        else
        {
            return GetCardLowLv(cards);
        }
    }
    /// <summary>
    /// Returns the smallest CardBase.level among the cards, or 0 for an empty list; the 999999
    /// start value is replaced by the first card's level.
    /// </summary>
    private int GetCardLowLv(List<GameObject> cards)
    {
        int minLow = 999999;
        if (cards.Count == 0)
        {
            minLow = 0;
        }
        foreach (var item in cards)
        {
            if (minLow > item.GetComponent<CardDragInLineUp>().cardBase.level)
            {
                minLow = item.GetComponent<CardDragInLineUp>().cardBase.level;
            }
        }
        return minLow;
    }

    /// <summary>
    /// Places cardBase into the one-based slot pos_id. A card already there goes back to the roster
    /// and its placed object is destroyed; then the slot is written through SetCardPos, the roster
    /// entry fades out, and UpdateLineUpCard creates the new placed card and reruns the bonds.
    /// </summary>
    public void ChangeCardPos(string pos_id, CardBase cardBase)
    {
        List<int> cardIdList = GetPosList(PlayerBase.Instance.card_tactical);

        //恢复被替换的卡牌显示
        if (cardIdList[int.Parse(pos_id) - 1] > 0)
        {
            print("位置有目标了" + cardIdList[int.Parse(pos_id) - 1]);
            // Roster entries are matched by card id; the CanvasGroup is reset because
            // SetCardActive left it faded and ignoring clicks.
            foreach (var c in cards)
            {
                print(c.GetComponent<CardDrag>().CardBase.id);
                if (c.GetComponent<CardDrag>().CardBase.id == cardIdList[int.Parse(pos_id) - 1])
                {
                    c.GetComponent<CanvasGroup>().alpha = 1;
                    c.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    c.SetActive(true);
                    break;
                }
            }
            //移除位置上原来的上阵卡牌
            foreach (var c in cardInLineUp)
            {
                if (c.GetComponent<CardDragInLineUp>().IndexOfId == int.Parse(pos_id) - 1)
                {
                    // Removing from the list inside foreach works only because the loop breaks
                    // right after.
                    cardInLineUp.Remove(c);
                    Destroy(c);
                    break;
                }
            }
        }


        // Matching is by CardBase reference, so cardBase must be an object from PlayerBase's list;
        // with no match card_tactical is not written.
        foreach (var card in cards)
        {
            if (card.GetComponent<CardDrag>().CardBase == cardBase)
            {
                //阵法数据改变
                SetCardPos(pos_id, cardBase);
                // Started by method name so that UnloadCard can stop it with
                // StopCoroutine("SetCardActive").
                StartCoroutine("SetCardActive", card);

            }
        }

        PlayMusic(Resources.Load<AudioClip>("Mp3/放下"));

        UpdateLineUpCard();
    }

    //卸载出装卡牌
    public void UnloadCard(GameObject card)
    {
        // Clears the card's slot and replaces card_tactical with a new TacticalBase built from the
        // list, whose id is always 0.
        List<int> tIdList = GetPosList(PlayerBase.Instance.card_tactical);
        tIdList[card.GetComponent<CardDragInLineUp>().IndexOfId] = 0;
        PlayerBase.Instance.card_tactical = GetTacticalBase(tIdList);



        // Bonds are recalculated only when the object was actually in cardInLineUp.
        if (cardInLineUp.Contains(card))
        {
            cardInLineUp.Remove(card);
            UpdateCardInLineAttribute();
        }
        else
        {
            print("没有出现的卡牌");
        }

        foreach (var item in cards)
        {
            if (item.GetComponent<CardDrag>().CardBase == card.GetComponent<CardDragInLineUp>().cardBase)
            {
                // Stops every SetCardActive started by name on this component, not just the one
                // for this card, then makes the roster entry fully visible and clickable again.
                StopCoroutine("SetCardActive");
                item.SetActive(true);
                item.GetComponent<CanvasGroup>().alpha = 1f;
                item.GetComponent<CanvasGroup>().blocksRaycasts = true;
                break;
            }
        }
        // Hidden at once and destroyed one second later; it is already out of cardInLineUp, so
        // nothing here reaches it afterwards.
        card.SetActive(false);
        Destroy(card, 1f);
    }

    //交换阵法中的卡牌
    public void SwopCardPos(string pos_id, CardBase cardBase)
    {
        // Moves a placed card that was dragged onto slot pos_id. oneGameOjb is the dragged card,
        // found by CardBase reference; twoGameOjb is the placed card whose id is stored in that
        // slot, or null when no placed card matches.
        GameObject oneGameOjb = null;
        GameObject twoGameOjb = null;
        List<int> cardIdList = GetPosList(PlayerBase.Instance.card_tactical);
        int num = 0;
        foreach (GameObject posGO in cardInLineUp)
        {
            if (posGO.GetComponent<CardDragInLineUp>().cardBase == cardBase)   //查询拖出来的卡牌
            {
                oneGameOjb = posGO;
            }
            if (posGO.GetComponent<CardDragInLineUp>().cardBase.id == cardIdList[int.Parse(pos_id) - 1])  //查询目标位的卡牌
            {
                twoGameOjb = posGO;
            }
            num++;
        }
        // Dropping a card onto its own slot re-saves the same position and returns without the
        // sound or the refresh below.
        if (oneGameOjb == twoGameOjb)
        {
            print("不需要与自己交换");
            ChangeCardPos(int.Parse(pos_id), twoGameOjb);

            return;
        }
        if (twoGameOjb == null)      //判断目标任务是否为空
        {
            print("和空位交换");
            ChangeCardPos(int.Parse(pos_id), oneGameOjb);
        }
        else
        {
            print("和目标交换");
            ChangeCardPos(oneGameOjb, twoGameOjb);
        }

        PlayMusic(Resources.Load<AudioClip>("Mp3/放下"));
        UpdateLineUpCard();
    }

    /// <summary>
    /// Moves one placed card to the one-based slot pos_id. The old index is zeroed before the new
    /// one is written, so a move onto its own slot still ends with the id in place; moving from
    /// index 2 to slot 5 gives [2] = 0 and [4] = id.
    /// </summary>
    private void ChangeCardPos(int pos_id, GameObject go)
    {
        List<int> cardIdList = GetPosList(PlayerBase.Instance.card_tactical);
        int targetCardBaseIndex = go.GetComponent<CardDragInLineUp>().IndexOfId;

        cardIdList[targetCardBaseIndex] = 0;           //记得把原来的置为0
        cardIdList[pos_id - 1] = go.GetComponent<CardDragInLineUp>().cardBase.id;

        string name = "Formation/Content_lineup/" + (pos_id);
        Vector3 pos = canvas.transform.Find(name).transform.position;
        go.transform.position = pos;          //移动卡牌
        go.GetComponent<CardDragInLineUp>().IndexOfId = (pos_id - 1);     //改变卡牌位置

        PlayerBase.Instance.card_tactical = GetTacticalBase(cardIdList);   //转换跑位
    }
    /// <summary>
    /// Swaps two placed cards: the ids change places in the position list, each object moves to the
    /// other's slot anchor, and the IndexOfId values swap, keeping the objects and card_tactical in
    /// step.
    /// </summary>
    private void ChangeCardPos(GameObject oneGO, GameObject twoGO)
    {
        int pos_oneId = oneGO.GetComponent<CardDragInLineUp>().IndexOfId;
        int pos_twoId = twoGO.GetComponent<CardDragInLineUp>().IndexOfId;
        List<int> cardIdList = GetPosList(PlayerBase.Instance.card_tactical);

        //交换位置
        cardIdList[pos_oneId] = twoGO.GetComponent<CardDragInLineUp>().cardBase.id;
        cardIdList[pos_twoId] = oneGO.GetComponent<CardDragInLineUp>().cardBase.id;

        //交换场景
        string name = "Formation/Content_lineup/" + (pos_oneId + 1);
        Vector3 pos = canvas.transform.Find(name).transform.position;
        twoGO.transform.position = pos;
        twoGO.GetComponent<CardDragInLineUp>().IndexOfId = pos_oneId;

        name = "Formation/Content_lineup/" + (pos_twoId + 1);
        pos = canvas.transform.Find(name).transform.position;
        oneGO.transform.position = pos;
        oneGO.GetComponent<CardDragInLineUp>().IndexOfId = pos_twoId;

        PlayerBase.Instance.card_tactical = GetTacticalBase(cardIdList);

    }

    /// <summary>
    /// Writes cardBase.id into the pos field named by the one-based string, on the TacticalBase
    /// read from PlayerBase; strings other than "1" to "15" change nothing.
    /// </summary>
    private void SetCardPos(string pos_id, CardBase cardBase)
    {
        TacticalBase tacticalBase = PlayerBase.Instance.card_tactical;
        switch (pos_id)
        {
            case "1":
                tacticalBase.pos1 = cardBase.id;
                break;
            case "2":
                tacticalBase.pos2 = cardBase.id;
                break;
            case "3":
                tacticalBase.pos3 = cardBase.id;
                break;
            case "4":
                tacticalBase.pos4 = cardBase.id;
                break;
            case "5":
                tacticalBase.pos5 = cardBase.id;
                break;
            case "6":
                tacticalBase.pos6 = cardBase.id;
                break;
            case "7":
                tacticalBase.pos7 = cardBase.id;
                break;
            case "8":
                tacticalBase.pos8 = cardBase.id;
                break;
            case "9":
                tacticalBase.pos9 = cardBase.id;
                break;
            case "10":
                tacticalBase.pos10 = cardBase.id;
                break;
            case "11":
                tacticalBase.pos11 = cardBase.id;
                break;
            case "12":
                tacticalBase.pos12 = cardBase.id;
                break;
            case "13":
                tacticalBase.pos13 = cardBase.id;
                break;
            case "14":
                tacticalBase.pos14 = cardBase.id;
                break;
            case "15":
                tacticalBase.pos15 = cardBase.id;
                break;
        }
    }

    //卡牌上下阵动画
    private IEnumerator SetCardActive(GameObject go)
    {
        // Fades the roster entry from alpha 0.2 down by 2 per scaled second, about 0.1 s at speed
        // 1, with clicks blocked, then hides it.
        go.GetComponent<CanvasGroup>().blocksRaycasts = false;
        go.GetComponent<CanvasGroup>().alpha = 0.2f;
        while (go.GetComponent<CanvasGroup>().alpha > 0)
        {
            go.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * 2f;
            yield return new WaitForSeconds(0.01f);
        }
        go.SetActive(false);
        // Counts visible roster entries; below six the fitter is disabled and the right offset
        // reset to 0, undoing the growth enabled in UpdateCard.
        int count = 0;
        foreach (var item in cards)
        {
            if (item.activeSelf)
            {
                count++;
            }
        }
        if (count < 6)
        {
            cardTrfF.GetComponent<ContentSizeFitter>().enabled = false;
            cardTrfF.GetComponent<RectTransform>().offsetMax = new Vector2(0, cardTrfF.GetComponent<RectTransform>().offsetMax.y);
        }
        yield return null;
    }

    #region 战斗开始

    //初始化
    private IEnumerator StartGame()
    {
        #region 卡牌加载
        // Lays out the enemy formation from the dungeon's tactical_id; the player side is built
        // later, when the start button is pressed.
        DungeonBase dungeonBase = ReadDate.Instance.dungeonBase;
        TacticalBase _enemyTactical = ReadDate.Instance.TacticalDic[dungeonBase.tactical_id];

        //布局卡牌
        UpdateCardWithAll(enemyTrfs, dungeonBase.tactical_id, true, null);


        #endregion
        #region 老大压场

        player = GameObject.Find("Canvas/Player");
        enemy = GameObject.Find("Canvas/Enemy");

        // The player's leader starts at 1 hp while the enemy leader takes the boss card's hp; both
        // portraits come from the table's myself and boss entries, which are one-based card ids.
        player.GetComponent<Player>().Hp = 1;
        CardBase bossCard = ReadDate.Instance.CardBases.simple_card[_enemyTactical.boss - 1];
        enemy.GetComponent<Player>().Hp = bossCard.hp;

        player.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Cards/" + (ReadDate.Instance.CardBases.simple_card[(_enemyTactical.myself - 1)].cardrole));
        enemy.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/Cards/" + (ReadDate.Instance.CardBases.simple_card[(_enemyTactical.boss - 1)].cardrole));


        #endregion
        yield return null;
    }

    //进行攻击
    private IEnumerator PlayGameInCard()
    {
        // One round: for turns 0 to 14 the player side acts, then the enemy side, each half
        // checking GetVictory first and ending the coroutine once it reports a result. The round
        // then starts itself again as a nested coroutine, so rounds repeat until one side wins.
        yield return new WaitForSeconds(0.4f);
        for (int i = 0; i < 15; i++)
        {
            // FindCard picks the first card in this turn's layer that has not yet struck the
            // leader; turns 0 to 2 use layer 0, turns 3 to 5 layer 1, and so on.
            Monster myself = FindCard(player, i);
            if (this.GetVictory() != -1)
            {
                print(PlayerBase.Instance.cardBases.Count);
                yield break;
            }
            #region 伤害

            // isSellToBoss marks a card that has already struck the leader this round or is dead,
            // so it sits out its turn.
            if (!myself.isSellToBoss)
            {
                print("主角攻击");

                WeaponBase weaponBase = myself.CardBase.GetWeaponBase();
                if (weaponBase != null)
                {
                    print(weaponBase.name);
                }
                GameObject enemyTarget = FindTarget(i, enemy);
                // With no living enemy card in the same layer, the card strikes the enemy leader
                // and is flagged for the rest of the round.
                if (myself.cardgo.activeSelf && myself.Hp > 0)
                {
                    if (enemyTarget != null)
                    {
                        yield return StartCoroutine(CardMoveAndHit(myself, Monster.MonsterType.self_enemy_type, enemyTarget));
                    }
                    else
                    {
                        myself.isSellToBoss = true;
                        yield return StartCoroutine(CardMoveAndHit(myself, Monster.MonsterType.enemy_boss_type, enemy));
                    }
                }
            }

            #endregion
            #region 伤害
            Monster enemyCard = FindCard(enemy, i);
            if (this.GetVictory() != -1)
            {
                Time.timeScale = 1f;
                yield break;
            }
            // Enemy cards sit out their turn when hidden, dead or already flagged.
            if (enemyCard.cardgo.activeSelf && enemyCard.Hp > 0 && !enemyCard.isSellToBoss)
            {
                GameObject mySelfTarget = FindTarget(i, player);
                print("敌人攻击");
                if (mySelfTarget != null)
                {
                    yield return StartCoroutine(CardMoveAndHit(enemyCard, Monster.MonsterType.enemy_self_type, mySelfTarget));
                }
                else
                {
                    enemyCard.isSellToBoss = true;
                    yield return StartCoroutine(CardMoveAndHit(enemyCard, Monster.MonsterType.self_boss_type, player));
                }
            }
            #endregion

            //设置全部卡牌可以对王攻击
            if (i >= 14)
            {
                // After the last turn every flag is cleared so all cards can act again next round;
                // dead ones are flagged again by FindCard.
                InitPlayerSellState();
            }
        }
        yield return StartCoroutine(PlayGameInCard());
    }

    private void SetDungeonBasesWithPlot()
    {
    }

    private void InitPlayerSellState()
    {
        foreach (var m in player.GetComponent<Player>().monsters)
        {
            m.isSellToBoss = false;
        }
        foreach (var m in enemy.GetComponent<Player>().monsters)
        {
            m.isSellToBoss = false;
        }
    }
    //游戏是否结束
    private int GetVictory()
    {
        // Returns -1 while both leaders have hp left, 1 for a win and 0 for a loss; the enemy is
        // checked first, so both at zero counts as a win. Both result paths also set up the result
        // panel, and PlayGameInCard stops calling after the first non-negative result.
        if (player.GetComponent<Player>().Hp <= 0 || enemy.GetComponent<Player>().Hp <= 0)
        {
            if (enemy.GetComponent<Player>().Hp <= 0)
            {

                DungeonBase dungeonBase = ReadDate.Instance.dungeonBase;

                // isExists stays true only when the dungeon is not yet in the cleared list, and
                // only then is it added.
                bool isExists = true;
                foreach (var item in PlayerBase.Instance.dungeonBases)
                {
                    if (item.id == dungeonBase.id)
                    {
                        isExists = false;
                    }
                }
                if (isExists)
                {
                    PlayerBase.Instance.dungeonBases.Add(dungeonBase);
                }
                else
                {
                    print("修改胜利星级");
                }
                // Every win stores three stars, which ShowStarShan later lights.
                dungeonBase.starlevel = 3;
                Time.timeScale = 1;

                //判断新手引导状态
                if (PlayerBase.Instance.playerNewHandsType == PlayerNewHandsType.isFinishNewHand_3)
                {
                    PlayerBase.Instance.playerNewHandsType = PlayerNewHandsType.isFinishNewHand_4;
                }

                StartCoroutine(FinishGame(dungeonBase));

                return 1;
            }
            else
            {
                Time.timeScale = 1;
                print("游戏失败");
                // Loss layout: only buttons 3 and 4, labeled for re-arranging and exiting, with
                // the failure art shown.
                fightResult.transform.Find("Button_1").gameObject.SetActive(false);
                fightResult.transform.Find("Button_2").gameObject.SetActive(false);
                fightResult.transform.Find("Button_3/Text").GetComponent<Text>().text = "重新布阵";
                fightResult.transform.Find("Button_4/Text").GetComponent<Text>().text = "退出";
                fightResult.transform.Find("ShengLi").gameObject.SetActive(false);
                fightResult.transform.Find("ShiBai").gameObject.SetActive(true);
                fightResult.SetActive(true);

                //播放胜利失败音效
                AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>("Mp3/Effect/shibai"));

                print(PlayerBase.Instance.cardBases.Count);

                // During new-hand stage 3 the re-arrange button is highlighted with a guide mask.
                if (PlayerBase.Instance.playerNewHandsType == PlayerNewHandsType.isFinishNewHand_3)
                {
                    TipsMgr.Instance.ShowButtonMask(fightResult.transform.Find("Button_3").gameObject, _camera, "请重新布阵");
                }
                return 0;

            }
        }
        else
        {
            return -1;

        }

    }

    //结束调用
    private IEnumerator FinishGame(DungeonBase dungeonBase)
    {
        // Kept in a field because the dialogue callback runs later and FinishGameWithDialogueEnd
        // reads it from there; an e_dialogue_id of "0" skips the dialogue.
        temp_dungeonBase_dialogue = dungeonBase;
        if (dungeonBase.e_dialogue_id != "0")
        {
            DialogueMgr.Instance.Show(dungeonBase.e_dialogue_id, () => { FinishGameWithDialogueEnd(); });
        }
        else
        {
            FinishGameWithDialogueEnd();
        }
        yield return null;
    }
    /// <summary>
    /// Runs after the closing dialogue: lights the stars, grants rewards and shows the win layout
    /// with buttons 1 and 2. Clearing dungeon 1 also marks the dungeon with isNotContinue and
    /// resets the player's formation, card list, first-loading flag and new-hand stage.
    /// </summary>
    private void FinishGameWithDialogueEnd()
    {
        DungeonBase dungeonBase = temp_dungeonBase_dialogue;
        StartCoroutine(ShowStarShan(dungeonBase.starlevel));

        //只有第一关没有后续关卡
        if (dungeonBase.id == 1)
        {
            dungeonBase.isNotContinue = true;
            PlayerBase.Instance.card_tactical = new TacticalBase();
            PlayerBase.Instance.cardBases.Clear();
            PlayerBase.Instance.isFirstLoading = true;
            PlayerBase.Instance.playerNewHandsType = PlayerNewHandsType.isFinishNewHand_2;
        }

        // SendAward runs after the dungeon-1 reset, so its rewards are added to the player data
        // left after that reset.
        SendAward(dungeonBase);

        fightResult.transform.Find("Button_3").gameObject.SetActive(false);
        fightResult.transform.Find("Button_4").gameObject.SetActive(false);

        fightResult.transform.Find("Button_1/Text").GetComponent<Text>().text = "直接领取";
        fightResult.transform.Find("Button_2/Text").GetComponent<Text>().text = "双倍领取";

        fightResult.transform.Find("ShengLi").gameObject.SetActive(true);
        fightResult.transform.Find("ShiBai").gameObject.SetActive(false);

        fightResult.SetActive(true);
    }

    /// <summary>
    /// Grants the last reward list count more times on top of the grant SendAward already made, so
    /// 0 adds nothing; then it stores the main scene and tab 2 in ReadDate and loads the loading
    /// scene.
    /// </summary>
    public void OnClickGetAward(int count)
    {
        for (int i = 0; i < count; i++)
        {
            if (temp_awards != null)
            {
                GiveAward(temp_awards);
            }
        }


        ReadDate.Instance.currentTabCount = 2;
        ReadDate.Instance.sceneName = "02_Main";
        SceneManager.LoadScene("100Loading");
    }
    /// <summary>
    /// The last reward list granted, kept for OnClickGetAward; null until a grant happens.
    /// </summary>
    List<AwardBase> temp_awards;


    DungeonBase temp_dungeonBase_dialogue;

    /// <summary>
    /// Looks up each comma-separated award id; the first clear grants every award and sets
    /// isNotFirst, and later clears roll each award against its odds.
    /// </summary>
    private void SendAward(DungeonBase dungeonBase)
    {
        List<AwardBase> awards = new List<AwardBase>();
        foreach (var award_id in dungeonBase.award_id.Split(','))
        {
            awards.Add(ReadDate.Instance.AwardBases[int.Parse(award_id)]);
        }

        if (dungeonBase.isNotFirst)
        {
            SendAwardWhitOdds(awards);
        }
        else
        {
            print("给与百分百掉落奖励");
            temp_awards = awards;
            GiveAward(awards);
            dungeonBase.isNotFirst = true;
        }

    }

    /// <summary>
    /// Keeps an award when its odds exceed a roll from 1 to 100 inclusive, so odds 30 keep it on
    /// rolls 1 to 29 and odds above 100 always keep it. An empty input returns before temp_awards
    /// is touched.
    /// </summary>
    private void SendAwardWhitOdds(List<AwardBase> awardBases)
    {
        if (awardBases.Count <= 0)
        {
            return;
        }

        List<AwardBase> award = new List<AwardBase>();
        foreach (var b in awardBases)
        {
            int odds_test = UnityEngine.Random.Range(1, 101);
            if (b.odds > odds_test)
            {
                award.Add(b);
            }
        }

        temp_awards = award;
        GiveAward(award);
    }
    /// <summary>
    /// Adds each award's value of its prop to the player's inventory, then shows the list on the
    /// result panel; an empty list shows nothing.
    /// </summary>
    private void GiveAward(List<AwardBase> awardBases)
    {
        if (awardBases.Count <= 0)
        {
            return;
        }
        List<PropBase> propBases = new List<PropBase>();
        foreach (var item in awardBases)
        {
            PropBase prop = ReadDate.Instance.PropBases[item.prop_id];
            propBases.Add(prop);
            PlayerBase.Instance.AddProp(prop.id, item.value);
        }
        StartCoroutine(ShowAwardProp(awardBases));
    }
    /// <summary>
    /// Fills the pooled reward entries one every 0.05 s, creating entries only when the pool is
    /// shorter than the list, then hides entries left over from a longer list. IndexOf returns the
    /// first match, so a repeated AwardBase reuses the same entry.
    /// </summary>
    private IEnumerator ShowAwardProp(List<AwardBase> awards)
    {
        Transform trf = fightResult.transform.Find("awards");
        foreach (var item in awards)
        {
            int index = awards.IndexOf(item);
            if (award_props.Count <= index)
            {
                GameObject award_go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/UI/Tips/award"), trf);
                award_go.AddComponent<AwardInfo>();
                award_props.Add(award_go);
            }
            award_props[index].transform.SetParent(trf);
            award_props[index].GetComponent<AwardInfo>().AwardBase = item;
            yield return new WaitForSeconds(0.05f);
        }

        for (int i = awards.Count; i < award_props.Count; i++)
        {
            award_props[i].SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Lights count stars 0.2 s apart, each with its own sound, then plays the victory sound; count
    /// above 3 would index past the three stars.
    /// </summary>
    private IEnumerator ShowStarShan(int count)
    {
        List<GameObject> stars = new List<GameObject>();
        stars.Add(fightResult.transform.Find("star_1").gameObject);
        stars.Add(fightResult.transform.Find("star_2").gameObject);
        stars.Add(fightResult.transform.Find("star_3").gameObject);



        for (int i = 0; i < count; i++)
        {
            stars[i].transform.Find("Image").GetComponent<Animator>().enabled = true;
            stars[i].transform.Find("Image").gameObject.SetActive(true);
            AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>("Mp3/Effect/star" + (i + 1)));
            yield return new WaitForSeconds(0.2f);
        }

        AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>("Mp3/Effect/shengli"));
    }
    #endregion

    #region 游戏过程

    //查找出卡牌
    private Monster FindCard(GameObject go, int m_num)
    {
        // Integer division picks the turn's layer of three slots: turn 7 gives layer 2, indices 6
        // to 8. Dead cards there are flagged, the first unflagged card is returned, and when all
        // three are flagged the card at the turn index itself comes back, which both callers skip
        // because it is flagged.
        int layer = m_num / layerSize;
        Monster mLive = null;
        for (int j = layer * layerSize; j < layer * layerSize + layerSize; j++)
        {
            if (go.GetComponent<Player>().monsters[j].Hp <= 0)
            {
                go.GetComponent<Player>().monsters[j].isSellToBoss = true;
            }
            if (!go.GetComponent<Player>().monsters[j].isSellToBoss)
            {
                mLive = go.GetComponent<Player>().monsters[j];
                break;
            }
        }
        if (mLive == null)
        {
            return go.GetComponent<Player>().monsters[m_num];
        }
        return mLive;
    }

    //查找出攻击目标卡牌
    private GameObject FindTarget(int id, GameObject target)
    {
        // Returns the card object of the first monster with hp left in the same layer as turn id,
        // or null once that layer is cleared, which sends the attacker at the leader.
        int layer = id / layerSize;
        int index = 0;
        GameObject cardTarget = null;
        foreach (Monster monster in target.GetComponent<Player>().monsters)
        {
            if (index / layerSize == layer && monster.Hp > 0)
            {
                cardTarget = monster.cardgo;
                break;
            }
            index++;
        }
        return cardTarget;
    }

    //攻击撞击效果
    private IEnumerator CardMoveAndHit(Monster monster, Monster.MonsterType monsterType, GameObject target)
    {

        // Moves the card's parent to the last sibling so the moving card draws above the others.
        GameObject cardGo = monster.cardgo;
        Transform cardParent = cardGo.transform.parent;
        cardParent.SetSiblingIndex(cardParent.childCount - 1);

        Vector3 destination = target.transform.position;

        //hit move of card animation
        float scale = 1.3f;
        // The card stops half its scaled height short of the target: for height 200 the offset is
        // 200 * 1.3 / 2 = 130, upward for the enemy side's attacks (self_boss_type and
        // enemy_self_type) and downward for the player's.
        if (monsterType == Monster.MonsterType.self_boss_type || monsterType == Monster.MonsterType.enemy_self_type)
        {
            destination.y += cardGo.GetComponent<RectTransform>().rect.height * scale / 2;
        }
        else
        {
            destination.y -= cardGo.GetComponent<RectTransform>().rect.height * scale / 2;
        }

        cardGo.transform.localScale = new Vector3(scale, scale, scale);

        //round 1
        while (cardGo.transform.position.x != destination.x || cardGo.transform.position.y != destination.y)
        {
            // MoveTowards lands exactly on the destination once it is within one step, so the
            // exact comparison in the loop ends it.
            cardGo.transform.position = Vector3.MoveTowards(cardGo.transform.position, destination, speed * Time.deltaTime);
            yield return new WaitForSeconds(0.01f);
        }

        //hit plater
        if (monsterType == Monster.MonsterType.enemy_boss_type || monsterType == Monster.MonsterType.self_boss_type)
        {
            // A leader strike takes the attacker's Damage from the Player's hp.
            target.GetComponent<Player>().DeductBlood(monster.Damage);
            PlayEffect(target, monster.Damage.ToString());
            PlayMusic(Resources.Load<AudioClip>("Mp3/ZhuangJi/撞击2"));
        }
        else
        {
            // Card strikes trade damage: the attacker first takes the defender's Damage, then
            // DeductBlood applies the attacker's Damage to the defender and may heal the attacker.
            monster.DeductBlood(target.GetComponent<Monster>().Damage);
            print(monster.Hp);
            DeductBlood(false, target, monster);
            print(monster.Hp);
            PlayMusic(Resources.Load<AudioClip>("Mp3/ZhuangJi/撞击1"));
        }

        // Returns to the card's home anchor localTrf rather than to where the move started.
        destination = monster.localTrf.position;

        //round 2
        while (cardGo.transform.position.x != destination.x || cardGo.transform.position.y != destination.y)
        {
            cardGo.transform.position = Vector3.MoveTowards(cardGo.transform.position, destination, speed * Time.deltaTime);
            yield return new WaitForSeconds(0.01f);
        }

        //recover hit move of card animation
        scale = 1;
        cardGo.transform.localScale = new Vector3(scale, scale, scale);

        // A half-second pause between attacks, scaled by the battle speed.
        yield return new WaitForSeconds(0.5f);
    }

    private void PlayMusic(AudioClip audioClip)
    {
        AudioMgr.AudioMgr.Instance.PlayAudio(audioClip);
    }



    //计算攻击：是否为真实伤害，
    private void DeductBlood(bool isRealDame, GameObject target, Monster monster)
    {
        if (monster.CardBase.GetWeaponBase() != null)
        {
            print(monster.gameObject + " " + monster.CardBase.GetWeaponBase().name);
            UpdateWeaponDamage(monster, target.GetComponent<Monster>());
        }


        target.GetComponent<Monster>().DeductBlood(monster.Damage);

        // Tone_xixue_f0 works as a percent chance: with 20, rolls 1 to 20 heal the attacker by
        // half its Damage using integer division, so Damage 15 heals 7.
        if (monster.CardBase.Tone_xixue_f0 > 0)
        {
            print("吸血");
            int random = UnityEngine.Random.Range(1, 101);
            if (random <= monster.CardBase.Tone_xixue_f0)
            {
                monster.RecoverBlood(monster.Damage / 2);
            }
        }

        PlayEffect(target, monster.Damage.ToString());
    }

    private void UpdateWeaponDamage(Monster myself, Monster target)
    {
        myself.CardBase.GetWeaponBase();
    }
    //游戏战斗出现伤害文字效果
    private void PlayEffect(GameObject target, string damage)
    {
        // Moves the shared popup to the target and restarts both animations from time 0 so
        // back-to-back hits replay them.
        effect.transform.position = target.transform.position;

        if (!effect.activeSelf)
        {
            effect.SetActive(true);
        }
        effect.transform.Find("Damage").GetComponent<Text>().text = "-" + damage;
        effect.transform.Find("Attack2").GetComponent<Animator>().Play("Attack2", 0, 0);
        effect.transform.Find("Damage").GetComponent<Animator>().Play("Attack2_DamageText", 0, 0);
    }

    //查找出攻击目标
    private GameObject FindTarget(int y, List<Monster> tatgetMonster)
    {
        // Here y is a layer number, not a turn: layer 2 scans indices 6 to 8 and returns the first
        // active card object, or null.
        int yC = y * layerSize;
        int yN = (y + 1) * layerSize;
        GameObject target = null;
        for (int i = yC; i < yN; i++)
        {
            if (tatgetMonster[i].cardgo.activeSelf)
            {
                target = tatgetMonster[i].cardgo;
                break;
            }
        }
        return target;
    }
    #endregion

    #region 布局

    //获取数据开始布局
    private void UpdateCardWithAll(List<Transform> trf, int tactical_id, bool isEnemy, TacticalBase myTactical)
    {
        // Fills one side's Player with one card per slot, fifteen in slot order, so monster
        // indices match slot indices for FindCard; the transform list is only counted.
        if (trf.Count < 15)
        {
            Debug.Log("初始化场景格子数量不够");
        }


        Player player;
        if (!isEnemy)
        {
            player = GameObject.Find("Canvas/Player").GetComponent<Player>();
        }
        else
        {
            player = GameObject.Find("Canvas/Enemy").GetComponent<Player>();
            // The enemy formation always comes from the table, replacing the myTactical argument.
            myTactical = ReadDate.Instance.TacticalDic[tactical_id];
        }

        List<int> tactical = GetPosList(myTactical);

        //布局卡牌
        foreach (var id in tactical)
        {
            // Empty slots get a new default CardBase so the indices stay aligned.
            if (id == 0)
            {
                player.AddCard(new CardBase());
            }
            else
            {
                if (isEnemy)
                {
                    // Enemy cards are built with new CardBase from the one-based table entry,
                    // while player cards are the CardBase objects held in PlayerBase, bond tones
                    // included.
                    CardBase cardBase = new CardBase(ReadDate.Instance.CardBases.simple_card[id - 1]);
                    player.AddCard(cardBase);
                }
                else
                {
                    player.AddCard(GetCardBaseInPlayer(id));
                }

            }
        }
    }

    //查找阵中的卡牌
    private CardBase GetCardBaseInPlayer(int id)
    {

        // Returns the owned card with this id, or null when none matches.
        CardBase cardBase = null;
        foreach (var item in PlayerBase.Instance.cardBases)
        {
            if (item.id == id)
            {
                cardBase = item;
                break;
            }
        }
        return cardBase;
    }

    //一键战斗
    public void OnClickStarGameWithLineUpFinish(GameObject info)
    {
        // Refuses to start with an empty formation; otherwise hides the setup UI, applies the
        // saved battle speed, builds the player side from card_tactical and starts the battle
        // loop.
        int count = 0;
        foreach (var id in GetPosList(PlayerBase.Instance.card_tactical))
        {
            if (id > 0)
            {
                count++;
            }
        }
        if (count <= 0)
        {
            TipsMgr.Instance.SendErrorMes("请放入卡牌");
            return;
        }

        canvas.transform.Find("StarGame").gameObject.SetActive(false);

        canvas.transform.Find("CardTemp/Mask2").gameObject.SetActive(false);

        Time.timeScale = ReadDate.Instance.time_speed;
        TacticalBase myTactical = PlayerBase.Instance.card_tactical;
        UpdateCardWithAll(selfTrfs, 0, false, myTactical);
        info.SetActive(false);
        StartCoroutine(PlayGameInCard());
    }
    #endregion
    #region 全局数据

    /// <summary>
    /// Flattens the fifteen pos fields into a list, index 0 for pos1; the class uses zero-based
    /// indices in these lists and one-based numbers in anchor names and pos_id strings.
    /// </summary>
    public List<int> GetPosList(TacticalBase tacticalBase)
    {
        List<int> IDs = new List<int>();
        IDs.Add(tacticalBase.pos1);
        IDs.Add(tacticalBase.pos2);
        IDs.Add(tacticalBase.pos3);
        IDs.Add(tacticalBase.pos4);
        IDs.Add(tacticalBase.pos5);
        IDs.Add(tacticalBase.pos6);
        IDs.Add(tacticalBase.pos7);
        IDs.Add(tacticalBase.pos8);
        IDs.Add(tacticalBase.pos9);
        IDs.Add(tacticalBase.pos10);
        IDs.Add(tacticalBase.pos11);
        IDs.Add(tacticalBase.pos12);
        IDs.Add(tacticalBase.pos13);
        IDs.Add(tacticalBase.pos14);
        IDs.Add(tacticalBase.pos15);
        return IDs;
    }

    /// <summary>
    /// Inverse of GetPosList; needs at least fifteen entries and always sets id 0.
    /// </summary>
    public TacticalBase GetTacticalBase(List<int> tacs)
    {
        return new TacticalBase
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
            pos15 = tacs[14],
        };
    }

    #endregion


    #region 副本说明和奖励

    /// <summary>
    /// Option panel made in FinishNewHand_F; UpdateLineUpCard shows it except in dungeon 1.
    /// </summary>
    private GameObject option;
    //加载描述和奖励
    private void OnClickDesButton()
    {
        // Fills the description panel with the dungeon number and the full award list from
        // award_id, then brings it to the front.
        GameObject des = canvas.transform.Find("ShuoMing").gameObject;
        des.transform.Find("name").GetComponent<Text>().text = "第" + ReadDate.Instance.dungeonBase.id + "难";
        Transform content = des.transform.Find("Awards/Scroll View/Viewport/Content");


        List<AwardBase> awards = new List<AwardBase>();
        foreach (var i in ReadDate.Instance.dungeonBase.award_id.Split(','))
        {
            awards.Add(ReadDate.Instance.AwardBases[int.Parse(i)]);
        }

        ShowAward(content, awards);
        des.transform.SetAsLastSibling();
        des.SetActive(true);
    }
    /// <summary>
    /// Same pooling as ShowAwardProp but immediate, using its own pool award_props_des.
    /// </summary>
    public void ShowAward(Transform trf, List<AwardBase> awards)
    {
        foreach (var item in awards)
        {
            int index = awards.IndexOf(item);
            if (award_props_des.Count <= index)
            {
                GameObject award_go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Des_award"), trf);
                award_go.AddComponent<AwardInfo>();
                award_props_des.Add(award_go);
            }
            award_props_des[index].transform.SetParent(trf);
            award_props_des[index].GetComponent<AwardInfo>().AwardBase = item;
        }
        for (int i = awards.Count; i < award_props_des.Count; i++)
        {
            award_props_des[i].SetActive(false);
        }
    }
    /// <summary>
    /// s_id 0 returns to the main scene. Any other value loads the fight scene with simple_dungeon
    /// at index id - 1, but only while fewer dungeons are cleared than exist; otherwise it only
    /// logs an error. Time scale is reset first so the next scene runs at normal speed.
    /// </summary>
    public void OnClickNextLevel(int s_id)
    {
        Time.timeScale = 1;

        if (s_id == 0)
        {
            ReadDate.Instance.sceneName = "02_Main";
            SceneManager.LoadScene("100Loading");
            return;
        }

        if (PlayerBase.Instance.dungeonBases.Count < ReadDate.Instance.DungeonBases.simple_dungeon.Count)
        {
            int level = ReadDate.Instance.dungeonBase.id;
            ReadDate.Instance.dungeonBase = ReadDate.Instance.DungeonBases.simple_dungeon[(level - 1)];

            ReadDate.Instance.sceneName = "03_Fight";
            SceneManager.LoadScene("100Loading");
        }
        else
        {
            Debug.LogError("已完通过所有副本");
        }
    }

    #endregion

    #region 加速
    /// <summary>
    /// Cycles the speed 1, 2, 3 and back to 1, stores it in ReadDate and applies it at once, even
    /// before the battle starts.
    /// </summary>
    private void OnClickAddTimeSpeed()  //改变战斗速度
    {
        int timespeed = ReadDate.Instance.time_speed;
        timespeed++;
        timespeed = timespeed > 3 ? 1 : timespeed;
        ReadDate.Instance.time_speed = timespeed;
        Time.timeScale = timespeed;
        canvas.transform.Find("Time/Text").GetComponent<Text>().text = "X" + ReadDate.Instance.time_speed;

    }

    #endregion

    #region 一键上阵
    //启用步骤 //1.卸载全部卡牌  2.上阵
    private void OnClickAKeyToTheBattle()
    {
        // Auto-fills the formation: sorts roster entries by estimated attack, unloads every placed
        // card, then fills slots. With fifteen or fewer roster entries, slot n gets the n-th card
        // of PlayerBase.cardBases; with more, it gathers members of bonds 0 to 4 whose members are
        // all owned, stops once twelve or more are collected, tops up to fifteen from the sorted
        // roster and places the first fifteen.
        print("一键上阵");

        List<int> cardIdList = GetPosList(PlayerBase.Instance.card_tactical);

        cards.Sort(SortByCardWithTempLine);

        // UnloadCard removes the card from cardInLineUp, so index 0 is always the next one;
        // stepping i back keeps the loop at 0 until the list is empty.
        for (int i = 0; i < cardInLineUp.Count; i++)
        {
            UnloadCard(cardInLineUp[i]);
            i--;
        }
        cardIdList = GetPosList(PlayerBase.Instance.card_tactical);
        if (cards.Count <= 15)
        {

            for (int row = 0; row < cardIdList.Count; row++)
            {
                // Uses the order UpdateCard gave cardBases (hp plus attack), not the attack sort
                // just applied to cards; after the unload every slot is 0, so each row that has a
                // card is filled.
                if (PlayerBase.Instance.cardBases.Count > row)
                {
                    CardBase card = PlayerBase.Instance.cardBases[row];
                    if (cardIdList[row] == 0)
                    {
                        ChangeCardPos((row + 1).ToString(), card);
                    }
                }

            }
        }
        else
        {
            List<CardBase> cardBases = new List<CardBase>();
            {
                for (int i = 0; i < 5; i++)
                {
                    if (JianCeFetterIsLock(i, cards))
                    {
                        foreach (var item in cards)
                        {
                            FetterBase fetterBase = ReadDate.Instance.FetterBases.simple_fetter[i];
                            List<int> ids = new List<int>();
                            foreach (var idText in fetterBase.card_id.Split(','))
                            {
                                ids.Add(int.Parse(idText));
                            }
                            int id = item.GetComponent<CardDrag>().CardBase.id;

                            if (ids.Contains(id) && !cardBases.Contains(item.GetComponent<CardDrag>().CardBase))
                            {
                                cardBases.Add(item.GetComponent<CardDrag>().CardBase);
                            }
                        }
                    }
                    // One bond can push the count past twelve or even fifteen; only the first
                    // fifteen are placed below.
                    if (cardBases.Count >= 12)
                    {
                        break;
                    }
                }

                // Tops up with the first roster cards in the sorted order that are not yet chosen.
                for (int i = cardBases.Count; i < 15; i++)
                {
                    foreach (var item in cards)
                    {
                        if (!cardBases.Contains(item.GetComponent<CardDrag>().CardBase))
                        {
                            cardBases.Add(item.GetComponent<CardDrag>().CardBase);
                            break;
                        }
                    }
                }

            }



            for (int i = 0; i < 15; i++)
            {
                ChangeCardPos((i + 1).ToString(), cardBases[i]);
            }
            print(cardBases.Count);
        }
    }



    /// <summary>
    /// Same count as JianCeHaveFetter but over roster entries: true when every member of the bond
    /// is owned, and always for bond 5.
    /// </summary>
    private bool JianCeFetterIsLock(int fetter_id, List<GameObject> _cards)
    {
        FetterBase fetterBase = ReadDate.Instance.FetterBases.simple_fetter[fetter_id];
        int count = 0;
        List<GameObject> cards = new List<GameObject>();

        foreach (var id in fetterBase.Cards_id)
        {
            foreach (var card in _cards)
            {
                if (id == card.GetComponent<CardDrag>().CardBase.id)
                {
                    count++;
                    cards.Add(card);
                }
            }

        }

        if (fetterBase.Cards_id.Count == count || fetter_id == 5)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Orders roster entries by estimated attack, highest first: attack plus (level - 1) *
    /// remouldatt, plus weapon level * remouldatt when the card is active and has a weapon. Attack
    /// 50, level 3 and remouldatt 10 give 70; a level 2 weapon with remouldatt 5 adds 10, for 80.
    /// </summary>
    private int SortByCardWithTempLine(GameObject cardA, GameObject cardB)
    {
        int attackA = 0;
        int attackB = 0;

        var cardBase = cardA.GetComponent<CardDrag>().CardBase;
        attackA = attackA + cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt;

        cardBase = cardB.GetComponent<CardDrag>().CardBase;
        attackB = attackB + cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt;

        if (cardA.GetComponent<CardDrag>().CardBase.isActive)
        {
            if (cardA.GetComponent<CardDrag>().CardBase.GetWeaponBase() != null)
            {
                attackA = attackA + cardA.GetComponent<CardDrag>().CardBase.GetWeaponBase().level * cardA.GetComponent<CardDrag>().CardBase.GetWeaponBase().remouldatt;
            }
        }

        if (cardB.GetComponent<CardDrag>().CardBase.isActive)
        {
            if (cardB.GetComponent<CardDrag>().CardBase.GetWeaponBase() != null)
            {
                attackB = attackB + cardB.GetComponent<CardDrag>().CardBase.GetWeaponBase().level * cardB.GetComponent<CardDrag>().CardBase.GetWeaponBase().remouldatt;
            }
        }

        if (attackA == attackB)
        {
            return 0;
        }
        if (attackA > attackB)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }



    #endregion

    /// <summary>
    /// layerSize 3 groups the slots into layers of three, so fifteen slots form five layers for
    /// FindCard and FindTarget.
    /// </summary>
    int layerCount = 5; int layerSize = 3;
}
