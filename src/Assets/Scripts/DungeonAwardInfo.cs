/*
 * Shows one dungeon reward. Setting AwardBase stores it and fills in the name text and icon. The
 * icon folder is picked by the prop type looked up in ReadDate.Instance.PropBases by prop_id.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonAwardInfo : MonoBehaviour
{
    private AwardBase awardBase;

    public AwardBase AwardBase
    {
        set
        { 
            awardBase = value;
            UpdateMes();
        }
    }


    void UpdateMes()
    {
        transform.Find("icon/Text").GetComponent<Text>().text = awardBase.name;

        PropBase _propBase = ReadDate.Instance.PropBases[awardBase.prop_id];
        string _path = "";

        // Debris icons load from the card image folder, and elixir and currency icons load from
        // the prop folder.
        switch (_propBase.type)
        {
            //碎片
            case PropType.debris:
                _path = "Images/Cards/"+_propBase.image;
                break;
            //道具
            case PropType.elixir:
                _path = "Images/Props/"+_propBase.image;
                break;
            //货币
            case PropType.currency:
                _path = "Images/Props/" + _propBase.image;
                break;

        }

        Sprite _sprite = Resources.Load<Sprite>(_path);

        transform.Find("icon").GetComponent<Image>().sprite = _sprite;


    }
}
