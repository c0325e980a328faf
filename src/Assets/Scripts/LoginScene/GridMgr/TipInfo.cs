/*
 * Shows an award popup. Setting AwardBases activates one object from Awards_go per award, so
 * Awards_go must already hold at least that many entries. Either button hides the popup and every
 * award object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TipInfo : MonoBehaviour
{
    List<AwardBase> awardBases;
    List<GameObject> awards_go;

    public List<AwardBase> AwardBases { get => awardBases; set {
            awardBases = value;
            UpdateAwards();


        } }
    public List<GameObject> Awards_go { get => awards_go; set => awards_go = value; }

    private void Start()
    {
        // Each button gets a new MyButton here, and both share the same close behaviour.
        MyButton button1 = transform.Find("button1").gameObject.AddComponent<MyButton>();
        MyButton button2= transform.Find("button2").gameObject.AddComponent<MyButton>();
        button1.onClick.AddListener(GetAward1);
        button2.onClick.AddListener(GetAward2);
    }
    void UpdateAwards()
    {
        for (int i = 0; i < awardBases.Count; i++)
        {
            UpAwardMes(awards_go[i]);
            awards_go[i].SetActive(true);
        }
    }
    void UpAwardMes(GameObject award)
    {

    }
    void GetAward1()
    {
        gameObject.SetActive(false);
        SetGoActive();
    }
    void GetAward2()
    {
        gameObject.SetActive(false);
        SetGoActive();
    }
    void SetGoActive()
    {
        foreach (var item in awards_go)
        {
            item.SetActive(false);
        }
    }
}
