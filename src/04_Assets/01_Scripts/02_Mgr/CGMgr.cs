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
        ReadDate.Instance.sceneName = "03_Fight";
        SceneManager.LoadScene("100Loading");
    }
}
