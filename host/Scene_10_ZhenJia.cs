// Scene 10_ZhenJia: the 真假悟空 mini game; XinMo.XinMoMgr with its images, start panel, result panel and rules panel.
using System.Collections.Generic;
using UnityEngine;

static partial class Scenes
{
    [Scene("10_ZhenJia")]
    static void ZhenJia()
    {
        var canvas = Canvas();
        At(canvas.transform, "BG", 0, 0, 1080, 1920); // behind the panels
        Button(At(canvas.transform, "StarGame/Button", 0, -600, 300, 100));
        var result = canvas.transform.Find("FightResult");
        Button(At(result, "ButtonExit", 0, -400, 300, 100));
        result.gameObject.SetActive(false);
        var des = At(canvas.transform, "ShuoMing", 0, 0, 900, 1200);
        Button(At(des, "close", 400, 550, 100, 100), () => des.gameObject.SetActive(false));
        des.gameObject.SetActive(false);
        var mgr = canvas.AddComponent<XinMo.XinMoMgr>();
        mgr.images = new List<Sprite>();
        for (int i = 1; i <= 3; i++) mgr.images.Add(Resources.Load<Sprite>("Image/ZhenJia/wukong_" + i));
    }
}
