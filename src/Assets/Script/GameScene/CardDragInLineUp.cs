/*
 * Runs one card shown in the battle lineup UI: dragging moves it, dropping it on a numbered lineup
 * slot swaps positions, and dropping it on any other UI unloads it. A click without a drag fills
 * and shows the shared detail tooltip instead. Each handler chooses between FuBenGameManager and
 * GameManager (both found on the "GameManager" object) by ReadDate.Instance.windowType, and reads
 * that manager's cardInLineUp list. The drag handlers share isSlide and the home slot transform
 * trf, which IndexOfId must set before a drop that misses all UI can send the card back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 卡牌预制体  在战斗列表显示的卡牌 （如果该卡不拖动，则显示详细属性ui）
/// </summary>
public class CardDragInLineUp :MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler,IPointerClickHandler,IPointerEnterHandler
{
    /// <summary>
    /// Source of the id, level, stats, sprite names and name key that the drag, click and refresh
    /// code all read.
    /// </summary>
    public CardBase cardBase;   //该卡的属性

    /// <summary>
    /// 第几个卡放置中（）
    /// </summary>
    private int indexOfId;
    /// <summary>
    /// The setter also resolves the home slot, one-based: index 0 maps to
    /// "Formation/Content_lineup/1". Assigning the field directly skips that lookup and leaves trf
    /// stale.
    /// </summary>
    public int IndexOfId
    {
        get { return indexOfId; }
        set { indexOfId = value;trf = GameObject.Find("Canvas").transform.Find("Formation/Content_lineup/" + (value + 1)); }
    }

    /// <summary>
    /// Home slot position that OnEndDrag snaps the card back to when nothing is under the pointer.
    /// </summary>
    public Transform trf;



    //是否拖动
    private bool isSlide;

    public  FuBenGameManager fuBenMgr;//在战斗界面

    #region  按下拖动

    public void OnBeginDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// Runs on every drag event, so the raycast blocking and ShowPos markers are applied again each
    /// frame. isSlide stays true until OnEndDrag, which keeps OnPointerClick from opening the
    /// tooltip.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {

        isSlide = true;
        transform.position = eventData.position;//预制体位置为鼠标点击处
        // The last child of a parent is drawn last, so the dragged card renders above its
        // siblings.
        transform.SetSiblingIndex(transform.parent.childCount - 1); //显示最先渲染   根据层级渲染先后顺序，层级靠前先渲染

        this.GetComponent<CanvasGroup>().alpha = 1;//不透明
        List<GameObject> list = new List<GameObject>();
        if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
        {
             list = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().cardInLineUp;//获取在战斗列表中的卡牌
        }
        else
        {
             list = GameObject.Find("GameManager").GetComponent<GameManager>().cardInLineUp;//获取在战斗列表中的卡牌

        }
        // Turning off blocksRaycasts on every lineup card, including this one, lets GetOverUI see
        // the slot graphics beneath them on drop.
        foreach (var item in list)
        {
            item.GetComponent<CanvasGroup>().blocksRaycasts = false;


            //因为拖动有时候鼠标停留在卡上面，会有射线检测的碰撞，影响换位，所以这个先屏蔽
            //射线检测
            if (item.GetComponent<CardDragInLineUp>().cardBase.id== cardBase.id 
                && item.GetComponent<CardDragInLineUp>().cardBase!=cardBase)
            {
                // Shows the ShowPos marker only on other card instances that share this card's id.
                // The reference check excludes this card itself.
                item.transform.Find("ShowPos").gameObject.SetActive(true);//显示
            }
        }

    }

    /// <summary>
    /// Restores raycast blocking and hides every ShowPos marker before deciding where the card
    /// went. The order matters, because GetOverUI is called while blocking is still off.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        isSlide = false;
        this.GetComponent<CanvasGroup>().alpha = 1;//不透明

        //获取当前鼠标位置的物体所属的UI
       GameObject overUI = GetOverUI();
        List<GameObject> list = new List<GameObject>();
        if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
        {
             list = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().cardInLineUp;
        }
        else
        {
            list = GameObject.Find("GameManager").GetComponent<GameManager>().cardInLineUp;

        }
        foreach (var item in list)
        {
            item.GetComponent<CanvasGroup>().blocksRaycasts = true;
            item.transform.Find("ShowPos").gameObject.SetActive(false);//关闭
        }

        // Nothing under the pointer: the card returns to its home slot, and the lineup is left
        // unchanged.
        if (overUI == null)
        {
            this.transform.position = trf.position;//没有物体则显示刚才预制体初始位置
        }
        else
        {
            // The hit graphic is expected to be a child of a slot, for example
            // Content_lineup/7/<graphic>, so the parent name "7" is the target slot. Only names
            // "1" to "15" under Content_lineup count as a swap.
            string name = overUI.transform.parent.name;
            if (name == "1" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "2" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "3" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "4" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "5" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "6" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "7" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "8" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "9" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "10" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "11" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "12" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "13" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "14" && overUI.transform.parent.parent.name == "Content_lineup" ||
                name == "15" && overUI.transform.parent.parent.name == "Content_lineup"
                )//释放鼠标时要置换UI位置
            {
                // The slot name string is passed on unchanged as the swap target.
                SwopCardPos(name);
            }
            else
            {
                    // A drop on any other UI, including a graphic outside the lineup slots,
                    // unloads this card.
                    print("卸下卡牌");
                    if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
                    {
                        GameObject.Find("GameManager").GetComponent<FuBenGameManager>().UnloadCard(this.gameObject);
                    }
                    else
                    {
                        GameObject.Find("GameManager").GetComponent<GameManager>().UnloadCard(this.gameObject);
                    }

            }
        }
    }
    #endregion

    /// <summary>
    /// 拖动卡牌置换
    /// </summary>
    /// <param name="id"></param>
    void SwopCardPos(string id)
    {
        // The two managers take different arguments: the FuBen manager gets this GameObject, and
        // the other manager gets the CardBase.
        if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
        {

            GameObject.Find("GameManager").GetComponent<FuBenGameManager>().SwopCardPos(id, this.gameObject);
        }
        else
        {
            GameObject.Find("GameManager").GetComponent<GameManager>().SwopCardPos(id,cardBase);

        }

    }

    #region 射线检测
    public void OnPointerEnter(PointerEventData eventData)
    {

    }

    /// <summary>
    /// 显示卡牌详细属性
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        print("点击图标");
        // Only a click that follows no drag in progress builds the tooltip.
        if (!isSlide)
        {
            //预制体位置
            Vector3 position = this.transform.position;
            // The shared preview card is moved onto this card's screen position before its sprites
            // and stats are filled in.
            TempVariate.Instence.CardTempGO.transform.position = position;
            TempVariate.Instence.CardTempGO.SetActive(true);


            //更新卡牌背景
            Sprite roleCard = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
            Sprite kuangCard = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/role").GetComponent<Image>().sprite = roleCard;
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = kuangCard;

            // Per-level growth starts above level 1: hp 100, level 3, remouldhp 20 gives 100 +
            // 2*20 = 140, and level 1 gives the base hp only.
            int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp;
            int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt;
            //卡牌上的武器血量
            WeaponBase weaponBase = cardBase.GetWeaponBase();
            int weaponHp = 0;
            int weaponAtt = 0;
            if (weaponBase != null)
            {
                // Weapon growth has no level offset: weapon level 2 with remouldhp 15 adds 30.
                weaponHp = weaponBase.level * weaponBase.remouldhp;
                weaponAtt = weaponBase.level * weaponBase.remouldatt;
            }
            //更新卡牌血量 +弟二个天赋2
            int cardLife = hp + cardBase.Tone_hp_f2 + cardBase.Tone_hp_f3 + weaponHp;

            //更新卡牌伤害 +弟一个天赋1   +弟二个天赋5（+弟二个天赋4）
            int cardDamage = attack + cardBase.Tone_attack_f1 +cardBase.Tone_attack_f4 + cardBase.Tone_attack_f5 + weaponAtt ;
            // Damage is the level attack plus the talent bonuses f1, f4 and f5 plus weapon attack.
            // Life is the level hp plus f2, f3 and weapon hp. UpdateMes uses the same sums.
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Damage").GetComponent<Text>().text = cardDamage.ToString();
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Life").GetComponent<Text>().text = cardLife.ToString();

            //更新羁绊表现
            List<GameObject> lineUpCards = new List<GameObject>();
            if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
            {
                lineUpCards = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().cardInLineUp;
            }
            else
            {
                lineUpCards = GameObject.Find("GameManager").GetComponent<GameManager>().cardInLineUp;
            }
            FetterBase fetterBase = null;


            // Takes the first simple fetter whose Cards_id contains this card's id. If none match,
            // fetterBase stays null.
            foreach (var item in ReadDate.Instance.FetterBases.simple_fetter)
            {
                if (item.Cards_id.Contains(cardBase.id))
                {
                    fetterBase = item;
                    break;
                }
            }

         



            //显示属性UI
            TempVariate.Instence.CardTips.transform.SetAsLastSibling();
            // The fetter, lineup list and card are all assigned before SetActive(true), so the
            // tooltip has its data when it is enabled.
            TempVariate.Instence.CardTips.GetComponent<CardTips>().fetterBase_card_lineup = fetterBase;
            TempVariate.Instence.CardTips.GetComponent<CardTips>().cards_lineup = lineUpCards;
            TempVariate.Instence.CardTips.GetComponent<CardTips>().CardBase = cardBase;
            TempVariate.Instence.CardTips.SetActive(true);
        }
    }
    #endregion


    /// <summary>
    /// 显示羁绊光圈
    /// </summary>
    public void ShowLineUpCardWithFetter() {



    
    }


    /// <summary>
    /// 判断是否释放在某个UI上
    /// </summary>
    /// <returns></returns>
    public GameObject GetOverUI()
    {
        //主画布
        GameObject canvas = GameObject.Find("Canvas");
        // Builds a synthetic pointer event at the current mouse position rather than using the
        // drag's eventData.
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = Input.mousePosition;
        //GraphicRaycaster 图形射线投射器
        GraphicRaycaster gRaycasters = canvas.GetComponent<GraphicRaycaster>();
        List<RaycastResult> results = new List<RaycastResult>();
        // Only the GraphicRaycaster on the object named "Canvas" is queried, so UI under other
        // canvases is never reported.
        gRaycasters.Raycast(pointerData, results);
        if (results.Count != 0)
        {
            // GraphicRaycaster sorts hits by depth, topmost first, so this returns the front-most
            // graphic under the mouse.
            return results[0].gameObject;
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// 更新卡牌属性
    /// </summary>
    public void UpdateMes()
    {
        print("更新卡牌");
        // Uses the same stat formulas as the click tooltip, but writes them onto this card's own
        // texts and images.
        int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp;
        int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt;
        //卡牌上的武器血量
        WeaponBase weaponBase = cardBase.GetWeaponBase();
        int weaponHp = 0;
        int weaponAtt = 0;
        if (weaponBase != null)
        {
            weaponHp = weaponBase.level * weaponBase.remouldhp;
            weaponAtt = weaponBase.level * weaponBase.remouldatt;
        }

        //更新卡牌血量 弟二个天赋2
        int cardLife = hp  + cardBase.Tone_hp_f2 + cardBase.Tone_hp_f3 + weaponHp;

        //更新卡牌伤害 +弟一个天赋 弟二个天赋4   +弟二个天赋5
        int cardDamage = attack +cardBase.Tone_attack_f1 + cardBase.Tone_attack_f4 + cardBase.Tone_attack_f5  + weaponAtt;
        transform.Find("Card_BG/Life").GetComponent<Text>().text = cardLife.ToString();
        transform.Find("Card_BG/Damage").GetComponent<Text>().text = cardDamage.ToString();


        //更新卡牌背景
        Sprite roleCard = Resources.Load<Sprite>("Images/Cards/"+ cardBase.cardrole);
        Sprite kuangCard = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);
        transform.Find("Card_BG/role").GetComponent<Image>().sprite = roleCard;
        transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = kuangCard;

        // cardBase.name is parsed as an integer language key. A non-numeric name makes int.Parse
        // throw, which stops the rest of this refresh.
        transform.Find("Card_BG/Name/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name));
    }



}
