/*
 * Keeps one overlay object alive across scene loads for the short message, the award popup, the
 * sound settings panel and the guide mask. Awake stores itself as Instance, wires the setting
 * buttons and hides every panel; other code then calls SendErrorMes, ShowAwards, ShowSheZhi and
 * ShowButtonMask through Instance. Award rows are made on demand and kept in awards_go for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示：消息、奖励弹窗、设置、新手引导遮罩，跨场景保留
/// </summary>
public class TipsMgr : MonoBehaviour
{
    public static TipsMgr Instance;

    public ADController adController;

    private List<GameObject> awards_go = new List<GameObject>();

    private void Awake()
    {
        Instance = this;
        adController = GetComponent<ADController>();
        // Without this the object, and the Instance every other manager calls, would be destroyed
        // by the next scene load.
        DontDestroyOnLoad(gameObject);

        transform.Find("Mes").gameObject.SetActive(false);
        // TipInfo gets this same list object, so rows that ShowAwards adds later are visible to
        // it.
        transform.Find("TipInfo").gameObject.AddComponent<TipInfo>().Awards_go = awards_go;
        transform.Find("TipInfo").gameObject.SetActive(false);
        transform.Find("SheZhi/music").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickMusic);
        transform.Find("SheZhi/sound").gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickSound);
        transform.Find("SheZhi/close").gameObject.AddComponent<MyButton>().onClick.AddListener(() => transform.Find("SheZhi").gameObject.SetActive(false));
        transform.Find("SheZhi").gameObject.SetActive(false);
        // The guide mask starts hidden until ShowButtonMask is called.
        ButtonMaskIsClick();
    }

    /// <summary>
    /// 显示提示信息
    /// </summary>
    public void SendErrorMes(string mes)
    {
        Debug.Log(mes);
        transform.Find("Mes/Text").GetComponent<Text>().text = mes;
        transform.Find("Mes").gameObject.SetActive(true);
        // Stopping by name before starting restarts the countdown: a second message 1.5 s after
        // the first stays up a full 2 s instead of hiding 0.5 s later.
        StopCoroutine("HideMes");
        StartCoroutine("HideMes");
    }

    IEnumerator HideMes()
    {
        yield return new WaitForSeconds(2);
        transform.Find("Mes").gameObject.SetActive(false);
    }

    /// <summary>
    /// 发放奖励并弹窗展示
    /// </summary>
    public void ShowAwards(List<AwardBase> awardBases)
    {
        Transform trf = transform.Find("TipInfo/Awards");
        for (int i = 0; i < awardBases.Count; i++)
        {
            // The prop is added here, so opening the popup is what grants each award.
            PlayerBase.Instance.AddProp(awardBases[i].prop_id, awardBases[i].value);
            // Rows only grow: with three rows made, a later call with two awards reuses rows 0 and
            // 1 and makes none.
            if (awards_go.Count <= i)
            {
                GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tips/award"), trf);
                go.AddComponent<AwardInfo>();
                awards_go.Add(go);
            }
            awards_go[i].GetComponent<AwardInfo>().AwardBase = awardBases[i];
        }
        transform.Find("TipInfo").gameObject.SetActive(true);
        transform.Find("TipInfo").GetComponent<TipInfo>().AwardBases = awardBases;
    }

    /// <summary>
    /// 打开设置
    /// </summary>
    public void ShowSheZhi()
    {
        UpdateSheZhi();
        transform.Find("SheZhi").gameObject.SetActive(true);
    }

    void OnClickMusic()
    {
        PlayerBase.Instance.music_1 = !PlayerBase.Instance.music_1;
        if (PlayerBase.Instance.music_1)
        {
            // Music switches at once by playing or stopping the background source, while the sound
            // toggle below only flips the flag that AudioMgr.PlayAudio reads on its next call.
            AudioMgr.AudioMgr.Instance.audio_bgMusic.Play();
        }
        else
        {
            AudioMgr.AudioMgr.Instance.audio_bgMusic.Stop();
        }
        UpdateSheZhi();
    }

    void OnClickSound()
    {
        PlayerBase.Instance.music_2 = !PlayerBase.Instance.music_2;
        UpdateSheZhi();
    }

    void UpdateSheZhi()
    {
        transform.Find("SheZhi/music/Text").GetComponent<Text>().text = PlayerBase.Instance.music_1 ? "音乐：开" : "音乐：关";
        transform.Find("SheZhi/sound/Text").GetComponent<Text>().text = PlayerBase.Instance.music_2 ? "音效：开" : "音效：关";
    }

    /// <summary>
    /// 新手引导：遮罩只露出目标按钮
    /// </summary>
    public void ShowButtonMask(GameObject target, Camera camera, string str)
    {
        // The mask is activated first, then GuideMask is given the target, camera and text to lay
        // out the opening.
        transform.Find("GuideMask").gameObject.SetActive(true);
        transform.Find("GuideMask").GetComponent<GuideMask>().ShowGuideRect(target, camera, str);
    }

    public void ButtonMaskIsClick()
    {
        // Hiding the mask is all this does; Awake calls it too, to start hidden.
        transform.Find("GuideMask").gameObject.SetActive(false);
    }

    private void OnApplicationQuit()
    {
        // Saves the player's data when the application quits.
        PlayerBase.Instance.Save();
    }
}
