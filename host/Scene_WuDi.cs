// Scene WuDi: the 无底洞 lane game; WuDi.GameMgr with its map pieces, the three player lanes, the obstacle prefab and Maps.
using System.Collections.Generic;
using UnityEngine;

static partial class Scenes
{
    [Scene("WuDi")]
    static void WuDi()
    {
        // GameObject.Find("Maps") reads a root; first, so the canvas's buttons lie above the map
        var maps = new GameObject("Maps");
        maps.transform.localPosition = Center;
        var rTrfs = new List<RectTransform>();
        for (int i = 0; i < 3; i++) rTrfs.Add((RectTransform)At(maps.transform, "map_" + i, 0, -1920 * i, 1080, 1920));

        var canvas = Canvas();
        var lanes = new List<GameObject>();
        foreach (var (name, x) in new[] { ("left", -300f), ("center", 0f), ("right", 300f) })
        {
            var lane = At(canvas.transform, "player_pos/" + name, x, 400, 150, 150).gameObject;
            lane.AddComponent<global::WuDi.Player>();
            lane.AddComponent<Collider2D>();
            lane.SetActive(name == "center");
            lanes.Add(lane);
        }
        At(canvas.transform, "left_button", -300, -800, 250, 150);
        At(canvas.transform, "right_button", 300, -800, 250, 150);
        var mgr = canvas.AddComponent<global::WuDi.GameMgr>();
        mgr.rTrfs = rTrfs;
        mgr.player_pos = lanes;
        mgr.obstacle_prefab = Resources.Load<GameObject>("Prefabs/WuDi/obstacle");
    }
}
