/*
 * Draws one dungeon node from its DungeonBase: the id in italics, a sweep label, up to three stars
 * and a hint on the next level to play. It also decides whether the node is unlocked and
 * clickable, judged by how many entries PlayerBase.dungeonBases holds. Setting null skips the
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonInfo : MonoBehaviour
{
    private DungeonBase dungeonBase;

    public DungeonBase DungeonBase { get => dungeonBase; set {
            dungeonBase = value;
            if (dungeonBase != null)
            {
                UpdateMes();
            }
        } }



    void UpdateMes()
    {
        transform.Find("Text").GetComponent<Text>().text = "<i>"+dungeonBase.id+"</i>";


        if (dungeonBase.starlevel > 0)
        {
            // The sweep label appears only for starred levels whose id is above 1.
            transform.Find("SaoDangDes").gameObject.SetActive(dungeonBase.starlevel > 0 && dungeonBase.id > 1);
            if (dungeonBase.isCanSaoDang)
            {

                transform.Find("SaoDangDes").GetComponent<Text>().text = "可扫荡";
               
            }
            else
            {
                transform.Find("SaoDangDes").GetComponent<Text>().text = "已扫荡";

            }
        }

        // Stars are turned on cumulatively, and none are switched off here.
        if (dungeonBase.starlevel >= 1)
        {
            transform.Find("s1").gameObject.SetActive(true);
        }
        if (dungeonBase.starlevel >= 2)
        {
            transform.Find("s2").gameObject.SetActive(true);
        }
        if (dungeonBase.starlevel >= 3)
        {
            transform.Find("s3").gameObject.SetActive(true);
        }
        // With 4 entries in dungeonBases, only id 5 shows the hint.
        if ((dungeonBase.id - 1) == PlayerBase.Instance.dungeonBases.Count)
        {
            transform.Find("Hint").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Hint").gameObject.SetActive(false);

        }

        // Ids up to the entry count plus 1 are unlocked and take clicks, except id 1 once it has
        // stars. Higher ids ignore clicks and keep their lock.
        if (PlayerBase.Instance.dungeonBases.Count >= (dungeonBase.id - 1))
        {
            GetComponent<CanvasGroup>().blocksRaycasts = true;
            if (dungeonBase.id == 1)
            {
                if (dungeonBase.starlevel != 0)
                {
                    GetComponent<CanvasGroup>().blocksRaycasts = false;
                }
            }

            transform.Find("lock").gameObject.SetActive(false);
        }
        else
        {
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }
}
