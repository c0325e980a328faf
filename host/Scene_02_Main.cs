// Scene 02_Main: the main screen; MainManager with its camera and the card panel's scroll hints, the
// panels that the stage list and the item lists go under, the challenge panels' buttons it reads, the
// inspector buttons of the draws and the challenge switch. MainManager makes the items and popups itself.
using UnityEngine;

static partial class Scenes
{
    [Scene("02_Main")]
    static void MainScreen()
    {
        var canvas = Canvas();
        var main = new GameObject("MainManager").AddComponent<MainManager>();
        main._camera = new GameObject("Main Camera").AddComponent<Camera>();
        foreach (var panel in new[] { "ZhuXian", "QianDao", "RenWu", "YingXiong", "WuQi", "LiXian" })
            canvas.transform.Find(panel);
        var fuben = canvas.transform.Find("FuBen");
        foreach (var b in new[] { "Panel_XinMo/StarGame", "Panel_XinMo/GoStarGame", "Panel_XinMo/GetGoStarGame", "Panel_XinMo/GetResStarGame",
                     "Panel_ZhenJia/StarGame", "Panel_ZhenJia/GetStarCount", "Panel_FeiDao/StarGame", "Panel_FeiDao/GetStarCount" })
            Button(fuben.Find(b));
        Button(fuben.Find("Left"), main.OnClickRemoveFuBenId);
        Button(fuben.Find("Right"), main.OnClickAddFuBenId);
        Button(canvas.transform.Find("Shop/Card"), main.OnClickShop);
        Button(canvas.transform.Find("Shop/Weapon"), main.OnClickWeaponShop);
        // 0…4 above the card list, 5…9 below it: a card with a hint scrolled past them lights its column
        for (int i = 0; i < 10; i++)
            main.Hints.Add(At(canvas.transform, "YingXiong/Hints/" + i, (i % 5 - 2) * 200, i < 5 ? 800 : -800, 50, 50).gameObject);
    }
}
