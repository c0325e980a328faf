/*
 * Fills a dungeon detail panel from a DungeonBase each time one is assigned. It sets the name, the
 * description and the sweep button's label, then shows one award slot per id in the
 * comma-separated award_id list. Award slots are pooled in award_gos and reused across
 * assignments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DungeonHintInfo : MonoBehaviour
{
    private DungeonBase dungeonBase;

    private List<GameObject> award_gos;

    public DungeonBase DungeonBase
    {
        set
        {
            dungeonBase = value;
            UpdateMes();
        }
    }

    void UpdateMes()
    {
        // The sweep button is shown only once the dungeon has at least one star.
        transform.Find("bg/saodang").gameObject.SetActive(dungeonBase.starlevel > 0);

        transform.Find("bg/Name").GetComponent<Text>().text = dungeonBase.name;

        transform.Find("bg/Des").GetComponent<Text>().text = dungeonBase.des;

        if (!dungeonBase.isCanSaoDang)
        {
            transform.Find("bg/saodang/Text").GetComponent<Text>().text = "已扫荡";
        }
        else
        {
            transform.Find("bg/saodang/Text").GetComponent<Text>().text = "扫荡";
        }

        // For example, "3,7" gives two ids, and each one is looked up in
        // ReadDate.Instance.AwardBases. Every piece must parse as an integer and be a key there,
        // or int.Parse or the lookup throws.
        string[] _award_ids = dungeonBase.award_id.Split(',');

        int _count = 0;
        if (award_gos == null)
        {
            award_gos = new List<GameObject>();

        }
        // Hiding every pooled slot first means that slots left over from a longer earlier list
        // stay hidden.
        foreach (var item in award_gos)
        {
            item.SetActive(false);
        }

        foreach (var item in _award_ids)
        {
            _count++;

            int _id = int.Parse(item);

            AwardBase _awardBase = ReadDate.Instance.AwardBases[_id];
            // A new slot is created only when the list is longer than the pool. It gets its
            // DungeonAwardInfo at creation, so reused slots already have one.
            if (_count > award_gos.Count)
            {
                GameObject _go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ZhuXian/award"), transform.Find("bg/Awards"));
                award_gos.Add(_go);
                _go.AddComponent<DungeonAwardInfo>();
                _go.SetActive(false);
            }

            award_gos[_count-1].GetComponent<DungeonAwardInfo>().AwardBase = _awardBase;
            award_gos[_count - 1].SetActive(true);

        }

    }

}
