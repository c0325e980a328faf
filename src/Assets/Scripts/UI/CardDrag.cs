/*
 * Each card in a scrolling list shows its hp and attack. A press that moves sideways scrolls the
 * parent ScrollRect, and one that moves vertically drags a shared floating copy of the card,
 * TempVariate.Instence.CardTempGO. When the drag is released, a raycast from the mouse finds the
 * UI element under the pointer. If that element sits in a numbered slot under "Content_lineup",
 * the slot name goes to FuBenGameManager in the fight window and to GameManager otherwise. A plain
 * click places the floating copy over the card and opens CardTips. The x, y, isDrag and isSlide
 * fields carry one gesture from OnDrag through to OnEndDrag.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardDrag : MonoBehaviour,IBeginDragHandler, IDragHandler,IEndDragHandler,IPointerClickHandler, IPointerEnterHandler
{
    /// <summary>
    /// Start position of the current gesture; -1 in both means no position has been recorded yet.
    /// </summary>
    private float y = -1;
    private float x = -1;

    public int card_id;
    private CardBase cardBase;


    /// <summary>
    /// isDrag and isSlide are mutually exclusive per gesture: whichever axis passes the 5 pixel
    /// threshold first locks the mode until OnEndDrag clears both.
    /// </summary>
    private bool isDrag = false;
    private bool isSlide = false;


    private int indexOfId;
    public int IndexOfId {
        get {
            return indexOfId;
        }
        // Besides storing the index, caches this object's own transform in trf.
        set {
            indexOfId = value;
            trf = gameObject.transform;
        }
    }
    public Transform trf;
    public FuBenGameManager fuBenMgr;

    public CardBase CardBase {
        get {
            return cardBase;
        }
        // Assigning a card immediately redraws its texts, so the Name/Text and Card_BG children
        // must already exist.
        set {
            cardBase = value;
            UpdateMes();
        }
    }
    //更新卡牌上的属性（生命，攻击）
    private void UpdateMes () {
        //武器的属性加成
        WeaponBase weaponBase = cardBase.GetWeaponBase();
        int weaponhp = 0;
        int weaponatt = 0;
        if (weaponBase != null)
        {
            weaponhp = weaponBase.level * weaponBase.remouldhp;
            weaponatt = weaponBase.level * weaponBase.remouldatt;
        }
        //如果修改了卡牌的AddUpMesPanel.cs中的属性加成，此处也需要同步修改
        int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp + weaponhp;
        int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt + weaponatt;
        // The card's name field holds a numeric string that is parsed as the LanguageMgr text id;
        // a non-numeric name makes int.Parse throw.
        transform.Find("Name/Text").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name));
        transform.Find("Card_BG/Damage").GetComponent<Text>().text = attack.ToString();
        transform.Find("Card_BG/Life").GetComponent<Text>().text = hp.ToString();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // In the fight window every lineup card stops blocking raycasts, so the drop raycast in
        // OnEndDrag can reach the slot beneath it. The lineup entry with the same card id shows
        // its ShowPos marker.
        if (ReadDate.Instance.windowType==WindowType.FightFuBenType)
        {
            //每次拖拽开始时，显示该卡牌所在阵容位置上的特效
            List<GameObject> all = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().cardInLineUp;
            foreach (var item in all)
            {
                item.GetComponent<CanvasGroup>().blocksRaycasts = false;
                if (item.GetComponent<CardDragInLineUp>().cardBase.id==cardBase.id)
                {
                    item.transform.Find("ShowPos").gameObject.SetActive(true);
                }
            }
        }
        if (GetComponentInParent<ScrollRect>()!=null)
        {
            // Forwarding the begin event lets the list scroll if this gesture turns out to be a
            // horizontal slide.
            GetComponentInParent<ScrollRect>().OnBeginDrag(eventData);
        }
        //第一次卡牌跟随本身
        WeaponBase weaponBase = cardBase.GetWeaponBase();
        int weaponhp = 0;
        int weaponatt = 0;
        if (weaponBase != null)
        {
            weaponhp = weaponBase.level * weaponBase.remouldhp;
            weaponatt = weaponBase.level * weaponBase.remouldatt;
        }
        int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp + weaponhp;
        int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt + weaponatt;
        TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Damage").GetComponent<Text>().text = attack.ToString();
        TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Life").GetComponent<Text>().text = hp.ToString();
        Sprite cards = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
        Sprite cardsBG = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);
        TempVariate.Instence.CardTempGO.transform.Find("Card_BG/role").GetComponent<Image>().sprite = cards;
        TempVariate.Instence.CardTempGO.transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = cardsBG;
        TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Name/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name));
    }

    public void OnDrag(PointerEventData eventData)
    {
        // This uses the isDrag value from earlier events, so on the event that first sets isDrag,
        // the copy appears only on the next event.
        if (isDrag)
        {
            TempVariate.Instence.CardTempGO.transform.position = eventData.position;
            if (TempVariate.Instence.CardTempGO.activeSelf==false)
            {
                TempVariate.Instence.CardTempGO.SetActive(true);
            }
        }

        // The first drag event records the start point, relying on screen positions never being
        // negative.
        if (y < 0 && x < 0)
        {
            x = eventData.position.x;
            y = eventData.position.y;
        }

        // The vertical test runs first, so if one event passes both thresholds the gesture becomes
        // a drag. Example: start (100,200), event at (110,210) sets isDrag, then the horizontal
        // test leaves isSlide false.
        if (eventData.position.y > y+5 || eventData.position.y < y-5)
        {
            if (isSlide == false)
            {
                isDrag = true;
            }
        }

        if (eventData.position.x > x+5 || eventData.position.x < x - 5)
        {
            if (isDrag == false)
            {
                isSlide = true;
            }
        }
        
        // Slides and still-undecided gestures keep feeding the ScrollRect; once dragging,
        // scrolling stops and the card fades to 0.2 alpha to mark the lifted card.
        if (isDrag == false)
        {
            if (GetComponentInParent<ScrollRect>() != null)
            {
                GetComponentInParent<ScrollRect>().OnDrag(eventData);
            }
        }
        else
        {
            GetComponent<CanvasGroup>().alpha = 0.2f;
        }


    }

    public void OnEndDrag(PointerEventData eventData)
    {
        TempVariate.Instence.CardTempGO.SetActive(false);

        // Restores the sentinels and clears both modes so the next gesture is classified from
        // scratch.
        x = -1;
        y = -1;
        isDrag =false;
        isSlide = false;

        if (isDrag == false)
        {
            if (GetComponentInParent<ScrollRect>() != null)
            {
                GetComponentInParent<ScrollRect>().OnEndDrag(eventData);
            }
        }
        GetComponent<CanvasGroup>().alpha = 1;
        // The hit is taken before lineup cards get raycast blocking back, so the raycast can still
        // pass through them to the slot underneath.
        GameObject go = GetOverUI();
        if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
        {
            //拖拽结束后，隐藏该卡牌所在阵容位置上的特效
            List<GameObject> all = GameObject.Find("GameManager").GetComponent<FuBenGameManager>().cardInLineUp;
            foreach (var item in all)
            {
                item.GetComponent<CanvasGroup>().blocksRaycasts = true;
                if (item.GetComponent<CardDragInLineUp>().cardBase.id == cardBase.id)
                {
                    item.transform.Find("ShowPos").gameObject.SetActive(false);
                }
            }
        }
        if (go==null)
        {
            return;
        }
        // Only a hit whose parent is named "1" to "15" inside "Content_lineup" counts as a drop. A
        // drop anywhere else, or onto no UI at all, leaves the lineup unchanged.
        if ((go.transform.parent.name == "1" && go.transform.parent.parent.name == "Content_lineup") 
           || (go.transform.parent.name == "2" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "3" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "4" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "5" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "6" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "7" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "8" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "9" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "10" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "11" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "12" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "13" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "14" && go.transform.parent.parent.name == "Content_lineup")
           || (go.transform.parent.name == "15" && go.transform.parent.parent.name == "Content_lineup")
            )
        {
            ChangeCardPos(go.transform.parent.name);
        }
    }

    /// <summary>
    /// id is the slot's object name. In the fight window the manager receives this card's
    /// GameObject; otherwise the GameManager receives its CardBase.
    /// </summary>
    private void ChangeCardPos(string id)
    {
        if (ReadDate.Instance.windowType == WindowType.FightFuBenType)
        {
            GameObject.Find("GameManager").GetComponent<FuBenGameManager>().ChangeCardPos(id, gameObject);
        }
        else
        {
            GameObject.Find("GameManager").GetComponent<GameManager>().ChangeCardPos(id, cardBase);
        }
    }

    //鼠标划过card脚本物体 触发
    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The six Tone values on the card are zeroed on every click, before the drag state is
        // checked.
        cardBase.Tone_xixue_f0 = 0;
        cardBase.Tone_attack_f1 = 0;
        cardBase.Tone_hp_f2 = 0;
        cardBase.Tone_hp_f3 = 0;
        cardBase.Tone_attack_f4 = 0;
        cardBase.Tone_attack_f5 = 0;

        print("点击图标");
        // The tip opens only when the current gesture was neither dragged nor slid.
        if (isDrag == false && isSlide == false)
        {
            Vector3 p = this.transform.position;    //当前图标位置
            TempVariate.Instence.CardTempGO.transform.position = p;
            TempVariate.Instence.CardTempGO.SetActive(true);
            Sprite cards = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardrole);
            Sprite cardsBG = Resources.Load<Sprite>("Images/Cards/" + cardBase.cardkuang);
            //如果修改了卡牌的AddUpMesPanel.cs中的属性加成，此处也需要同步修改
            WeaponBase weaponBase = cardBase.GetWeaponBase();
            int weaponhp = 0;
            int weaponatt = 0;
            if (weaponBase != null)
            {
                weaponhp = weaponBase.level * weaponBase.remouldhp;
                weaponatt = weaponBase.level * weaponBase.remouldatt;
            }
            int hp = cardBase.hp + (cardBase.level - 1) * cardBase.remouldhp + weaponhp;
            int attack = cardBase.attack + (cardBase.level - 1) * cardBase.remouldatt + weaponatt;
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/role").GetComponent<Image>().sprite = cards;
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/role/kuang").GetComponent<Image>().sprite = cardsBG;
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Damage").GetComponent<Text>().text = attack.ToString();
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Life").GetComponent<Text>().text = hp.ToString();
            TempVariate.Instence.CardTempGO.transform.Find("Card_BG/Name/name").GetComponent<Text>().text = SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(cardBase.name));
            FetterBase fetterBase = null;
            TempVariate.Instence.CardTips.transform.SetAsLastSibling();
            // Takes the first fetter whose card list contains this card's id; fetterBase stays
            // null when no fetter includes it.
            foreach (var item in ReadDate.Instance.FetterBases.simple_fetter)
            {
                if (item.Cards_id.Contains(cardBase.id))
                {
                    fetterBase = item;//取到当前的羁绊
                    break;
                }
            }
            // Moving CardTips to last sibling draws it above the rest of its parent's children.
            TempVariate.Instence.CardTips.transform.SetAsLastSibling();
            TempVariate.Instence.CardTips.GetComponent<CardTips>().fetterBase_card_lineup = fetterBase;
            TempVariate.Instence.CardTips.GetComponent<CardTips>().CardBase = cardBase;
            TempVariate.Instence.CardTips.SetActive(true);
        }


    }

    //射线投射 通过鼠标返回ui对象
    public GameObject GetOverUI()
    {
        // Raycasts through the GraphicRaycaster on the object named "Canvas", using the live mouse
        // position rather than the event position.
        GameObject go = GameObject.Find("Canvas");
        PointerEventData point = new PointerEventData(EventSystem.current);
        point.position = Input.mousePosition; //获取鼠标所在位置
        GraphicRaycaster graphicRaycaster = go.GetComponent<GraphicRaycaster>();
        List<RaycastResult> rayResult = new List<RaycastResult>();
        graphicRaycaster.Raycast(point, rayResult); //射线投射  画布画布下页ui会发射射线
        // Returns the first hit, or null when nothing is under the pointer.
        if (rayResult.Count != 0)
        {
            return rayResult[0].gameObject;
        }
        return null;
    }




}
