// Scene 11_NaoHai: the FeiDao game (哪吒闹海). The field BG holds the player (FeiDaoPlayer, its Icon with Hp and
// Attack, the knife circle Pos, a Collider2D, tag Player); enemies and pick-ups are dropped into the field.
using FeiDao;
using UnityEngine;

static partial class Scenes
{
    [Scene("11_NaoHai")]
    static void NaoHai()
    {
        var canvas = Canvas();
        var field = At(canvas.transform, "BG", 0, -100, 1000, 1500);
        var player = At(field, "Player", 0, 0, 120, 120);
        player.gameObject.tag = "Player";
        player.gameObject.AddComponent<Collider2D>();
        At(player, "Icon", 0, 0, 120, 120);
        At(player, "Pos", 0, 0, 0, 0).gameObject.AddComponent<Spin>();
        var feiDao = player.gameObject.AddComponent<FeiDaoPlayer>();
        feiDao.feiDao_Prefab = Resources.Load<GameObject>("Prefabs/UI/FeiDao/FeiDao");
        feiDao.canvas = canvas.GetComponent<Canvas>();
        At(canvas.transform, "Level", 0, 800, 400, 100);
        At(canvas.transform, "Option/Image/exit", 460, 880, 120, 120);
        var result = At(canvas.transform, "FightResult", 0, 0, 800, 600);
        At(result, "ButtonNext", -200, -200, 250, 100);
        At(result, "ButtonExit", 200, -200, 250, 100);
        canvas.AddComponent<FeiDaoMgr>().player = feiDao;
    }

    /// <summary>The knife disc's turning (the scene's animation in Unity; FeiDaoPlayer's comment speaks of "转动圆盘").</summary>
    class Spin : MonoBehaviour
    {
        void Update() => transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z - 540 * Time.deltaTime);
    }
}
