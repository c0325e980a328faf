/*
 * Shows one reward as an icon with an "x" count: assigning AwardBase looks up the reward's prop in
 * ReadDate.Instance.PropBases, and the prop's type picks the folder its sprite loads from.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardInfo : MonoBehaviour
{
    private AwardBase awardBase;
    public AwardBase AwardBase
    {
        get
        {
            return awardBase;
        }
        set
        {
            awardBase = value;
            // The setter is the only thing that redraws, so changing fields on an AwardBase that
            // is already assigned shows nothing until it is assigned again.
            UpdateMes(awardBase);
        }
    }


    void UpdateMes(AwardBase awardBase)
    {
        this.awardBase = awardBase;

        // prop_id must be a key of PropBases, or the dictionary indexer throws
        // KeyNotFoundException.
        UpdateMes(ReadDate.Instance.PropBases[awardBase.prop_id]);
    }

    void UpdateMes(PropBase _propBase)
    {
        string _value = "";
        Sprite sprite = null;
        //   传过来的是PropBase
        switch (_propBase.type)
        {
            //货币
            case PropType.currency:

                sprite = Resources.Load<Sprite>("Images/Props/" + _propBase.image);

                break;
            //碎片
            case PropType.debris:

                // Debris props use card art, so their image name is looked up under the card
                // folder, not the props folder.
                sprite = Resources.Load<Sprite>("Images/Cards/" + _propBase.image);

                break;
            //道具
            case PropType.elixir:                

                sprite = Resources.Load<Sprite>("Images/Props/" + _propBase.image);

                break;
        }

        // The count comes from the reward, not the prop: a value of 5 shows "x5".
        _value ="x"+ awardBase.value;
        GetComponent<Image>().sprite = sprite;
        transform.Find("Text").GetComponent<Text>().text = _value;
    }

}
