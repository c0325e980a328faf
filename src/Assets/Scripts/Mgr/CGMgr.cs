/*
 * Runs the intro scene's Skip button. It caps the frame rate, and on click it selects the first
 * dungeon and gives a player with no cards the first five config cards. It then loads 03_Fight by
 * way of the 100Loading scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CGMgr : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 30;
    }

    // Start is called before the first frame update
    void Start()
    {
        transform.Find("Skip").gameObject.AddComponent<MyButton>().onClick.AddListener(Loading);
    }

    private void Loading()
    {
        ReadDate.Instance.dungeonBase = ReadDate.Instance.DungeonBases.simple_dungeon[0];
        // 新手关需要5张卡牌上阵
        if (PlayerBase.Instance.cardBases.Count == 0)
        {
            // Copies config entries 0 to 4, so simple_card must hold at least five cards. A player
            // who already owns any card gets none of them.
            for (int i = 0; i < 5; i++)
            {
                PlayerBase.Instance.cardBases.Add(new CardBase(ReadDate.Instance.CardBases.simple_card[i]));
            }
        }
        ReadDate.Instance.sceneName = "03_Fight";
        SceneManager.LoadScene("100Loading");
    }
}
