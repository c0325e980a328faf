/*
 * Draws one sign-in day and lets it be claimed. Setting SginBase shows its name and a done mark.
 * Start reads sginBase, so it must be set before Start runs, and Start disables the button for
 * finished days.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SginInfo : MonoBehaviour
{
    private SginBase sginBase;

    public SginBase SginBase { get => sginBase; 
         set {
              
            sginBase = value;
           UpdateMes();
         } 
    }

    void UpdateMes()
    {
        transform.Find("Image").gameObject.SetActive(sginBase.isFinish);
        transform.Find("Text").GetComponent<Text>().text = sginBase.name;
    }
	private void Start()
	{
        MyButton button= gameObject.AddComponent<MyButton>();
        button.onClick.AddListener(
            () => {
                OnClickGet();
            });
        if (sginBase.isFinish)
        {
            gameObject.GetComponent<MyButton>().enabled = false;
        }
    }
    void OnClickGet()
    {
        // Only one claim is allowed per day: sginDay_finish equal to sginDay means today's claim
        // is already taken.
        if (PlayerBase.Instance.sginDay_finish == PlayerBase.Instance.sginDay)
        {
            TipsMgr.Instance.SendErrorMes("您已经签到，无需再次签到");
            return;
        }
        //获取奖励：
        if (PlayerBase.Instance.sgin_id + 1 == sginBase.id)
        {
            PlayerBase.Instance.sgin_id = sginBase.id;
            sginBase.isFinish = true;
            gameObject.GetComponent<MyButton>().enabled = false;
            transform.Find("RenWuSignHint").gameObject.SetActive(false);
            UpdateMes();
            //今日签到完成
            PlayerBase.Instance.sginDay_finish = ToolsMgr.GetDay();
            TipsMgr.Instance.ShowAwards(ToolsMgr.GetAwardBases(sginBase.award.ToString()));
        }
    }

}
