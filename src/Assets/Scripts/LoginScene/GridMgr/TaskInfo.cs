/*
 * Renders one task row: an alternating background, a branch-type badge, the task name, a status
 * label on the button, and the first award's icon and amount. Setting TaskBase runs the whole
 * refresh and then activates the row. A null task leaves the row untouched.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TaskInfo : MonoBehaviour
{
    List<GameObject> awardGOs = new List<GameObject>();

    private TaskBase taskBase;

    public TaskBase TaskBase { get => taskBase; 
        set { 
              
            taskBase = value;
            UpdateMes();


        } }

    void UpdateMes()
    {
        if (taskBase == null)
        {
            return; 
        }
        // The white stripe shows on even positions in PlayerBase.taskBases. A task missing from
        // that list gets IndexOf -1, and -1 % 2 is -1, so it gets no stripe.
        transform.Find("white").gameObject.SetActive(PlayerBase.Instance.taskBases.IndexOf(taskBase) % 2 == 0);
        // Both badges and the claim hint are switched off first, so a row set again shows only the
        // current state.
        transform.Find("type/type1").gameObject.SetActive(false);
        transform.Find("type/type2").gameObject.SetActive(false);
        transform.Find("Button/LingQuHint").gameObject.SetActive(false);
        if (taskBase.branchType == BranchType.RiChang)
        {
            transform.Find("type/type1").gameObject.SetActive(true);
        }
        else if(taskBase.branchType == BranchType.ZhiXian)
        {
            transform.Find("type/type2").gameObject.SetActive(true);
        }
        else
        {
            // Any branch type other than RiChang uses the type2 badge.
            transform.Find("type/type2").gameObject.SetActive(true);
        }

        transform.Find("des").GetComponent<Text>().text = taskBase.name;

        string des = "";
        // Each status sets the button label, and only NoGet also shows the claim hint. A status
        // not listed leaves the label empty.
        switch (taskBase.taskType)
        {
            case TaskType.NoAccept:
                des = "未接取";
                break;
            case TaskType.Accept:
                des = "前往";
                break;
            case TaskType.NoGet:
                des = "领取";
                transform.Find("Button/LingQuHint").gameObject.SetActive(true);
                break;
            case TaskType.Get:
                des = "已领取";
                break;
          
          
        }

        transform.Find("Button/Text").GetComponent<Text>().text = des;

        // award is read as comma-separated award ids.
        string[] ids = taskBase.award.Split(',');

        Load(ids);
        
        gameObject.SetActive(true);
    }

    void Load(string[] ids)
    {
        GameObject go = Resources.Load<GameObject>("Prefabs/UI/RenWu/award");
        for (int i = ids.Length-1; i < awardGOs.Count; i++)
        {

            awardGOs[i].SetActive(false);
        }

        // Only ids[0] is parsed and drawn, into the single Award image and its num label.
        for (int i = 0; i < 1; i++)
        {

            int id = int.Parse(ids[i]);
            AwardBase award=GetAward(id);
           
            Sprite sprite=null;
            // The prop's type picks the sprite folder: currency and elixir come from Images/Props,
            // debris from Images/Cards. Any other type leaves the sprite null.
            PropBase propBase = ReadDate.Instance.PropBases[award.prop_id];//道具
            switch (propBase.type)
            {
                case PropType.currency:
                    sprite = Resources.Load<Sprite>("Images/Props/"+ ReadDate.Instance.PropBases[award.prop_id].name); ;
                    break;
                case PropType.debris:
                     sprite = Resources.Load<Sprite>("Images/Cards/" + ReadDate.Instance.PropBases[award.prop_id].name); ;
                    break;
                case PropType.elixir:
                     sprite = Resources.Load<Sprite>("Images/Props/" + ReadDate.Instance.PropBases[award.prop_id].name); ;
                    break;                
            }
            transform.Find("Award").GetComponent<Image>().sprite = sprite;
            transform.Find("Award/num").GetComponent<Text>().text=award.value.ToString();

        }
    }
    AwardBase GetAward(int award_id)
    {
        // Scans AwardBases linearly by key and returns null when no award has that id.
        foreach (var item in ReadDate.Instance.AwardBases)
        {
            if (item.Key== award_id)
            {
                return item.Value;
            }
        }
        return null;
    }

}
