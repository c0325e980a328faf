/*
 * Drives one tile in a list of side modes. It shows the mode's name, image and unlock level, and a
 * lock panel whose button lowers the unlock level. Assigning CounterpartBase redraws the tile.
 * Start attaches click handlers at runtime. A click on the tile hands the mode to MainManager,
 * which must be assigned first.
 */
using UnityEngine;
using UnityEngine.UI;

public class FuBenInfo : MonoBehaviour
{
    private CounterpartBase counterpartBase;
    public CounterpartBase CounterpartBase
    {
        get
        {
            return counterpartBase;
        }
        set
        {
            counterpartBase = value;
            UpdateMes();
        }
    }

    private MainManager mainManager;

    public MainManager MainManager
    {
        set
        {
            mainManager = value;
        }
    }

    void UpdateMes()
    {
        // The name is drawn bold and italic, followed by the unlock level in a smaller size. This
        // text is replaced with the plain name once the player reaches that level.
        transform.Find("Image/Text").GetComponent<Text>().text = "<b><i>"+counterpartBase.name + "</i></b><size=36>("+ counterpartBase.locklevel + "级解锁)</size>";
        transform.Find("Lock/Text").GetComponent<Text>().text = "(每看一次广告，可减少"+CounterpartBase.locktvlevel+"级解锁）";
        // Reaching the unlock level clears islocktv on the shared data object, so the lock panel
        // stays hidden even if the level later rises again.
        if (counterpartBase.locklevel <= PlayerBase.Instance.p_level)
        {
            counterpartBase.islocktv = false;
            transform.Find("Image/Text").GetComponent<Text>().text =  counterpartBase.name;
        }
        transform.Find("Lock").gameObject.SetActive(counterpartBase.islocktv);

        GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/FuBenCard/"+counterpartBase.image);
        
    }

    private void Start()
    {
        // MyButton components are added here rather than in the prefab, so the clicks work only
        // after Start has run.
        transform.Find("Lock/Text").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickTVButton);

        gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickStarFuBen);

    }

    void OnClickTVButton()
    {
        // Each click lowers the unlock level by locktvlevel, for example from 20 to 15 when it is
        // 5. The redraw then checks whether the player's level now reaches it.
        counterpartBase.locklevel -= counterpartBase.locktvlevel;
        UpdateMes();

    }

    void OnClickStarFuBen()
    {
        print("进入副本信息界面");

        // Passing the mode on to MainManager is the only lasting effect. The switch below only
        // logs which mode was chosen.
        mainManager.CounterpartBase = counterpartBase;

        switch (counterpartBase.id)
        {
            case 1:
                print("进入心魔副本");               
                break;
            case 2:
                print("进入真假悟空");
                break;
            case 3:
                print("进入飞刀");
                break;
            case 4:
                print("进入无底洞");
                break;
            case 5:
                print("进入众神");
                break;
            default:
                break;
        }
    }

    public void OnClickFuBenInXinMo()
    {
        OnClickStarFuBen();
    }

    /// <summary>
    /// Shows the hint badge for mode 1 when fuBenCount is above zero, and for mode 2 when
    /// zhenJia_count is above zero and the player's level has reached its unlock level. Every other
    /// mode clears the badge.
    /// </summary>
    public void UpdateMesWithHint()
    {
        transform.Find("Hint").gameObject.SetActive(false);
        if (PlayerBase.Instance.fuBenCount > 0 && counterpartBase.id == 1)
        {
            transform.Find("Hint").gameObject.SetActive(true);

        }
        if (PlayerBase.Instance.zhenJia_count > 0 && counterpartBase.id==2 && counterpartBase.locklevel <= PlayerBase.Instance.p_level)
        {
            transform.Find("Hint").gameObject.SetActive(true);
        }

    }

}
