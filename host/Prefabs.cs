// The prefabs whose game components the code reads without adding them;
// every other prefab the code loads is a blank placeholder.
using Dialogue;
using UnityEngine;

/// <summary>
/// Each Engine.Prefab call pairs a Resources path with a callback that fills in that object: it
/// adds the game components, and places, sizes, hides or tags the children those components and the
/// scenes expect.
/// </summary>
static class Prefabs
{
    public static void Register()
    {
        Engine.Prefab("Prefabs/UI/Tips/Tips", go =>
        {
            // Scenes.Center puts the Tips root where a canvas sits, so its children's world
            // positions match the screen points that Host.Reachable tests.
            go.transform.localPosition = Scenes.Center;
            // TipsMgr's Awake fetches ADController with GetComponent, so both must be on this same
            // object.
            go.AddComponent<TipsMgr>();
            go.AddComponent<ADController>();
            go.AddComponent<ADMgr>();
            // A CanvasGroup with blocksRaycasts off makes Host.Reachable refuse clicks on anything
            // under Mes, so the message banner never takes the pointer.
            go.transform.Find("Mes").gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
            // GuideMask is sized to the full 1080x1920 screen, so while active its rectangle
            // contains every screen point, and its GuideMask component, which
            // TipsMgr.ShowButtonMask drives, decides which points it catches.
            var mask = go.transform.Find("GuideMask");
            ((RectTransform)mask).sizeDelta = new Vector2(1080, 1920);
            mask.gameObject.AddComponent<GuideMask>();
        });
        Engine.Prefab("Prefabs/UI/Dialogue/Dialogue_Mgr", go =>
        {
            go.transform.localPosition = Scenes.Center;
            // DialogueMgr's Awake looks up its own Panel child, so the manager must sit on this
            // root.
            go.AddComponent<DialogueMgr>();
        });
        Engine.Prefab("Prefabs/Card_tips", go =>
        {
            go.AddComponent<CardTips>();
            go.transform.Find("tips/Button").gameObject.AddComponent<MyButton>();
        });
        Engine.Prefab("Prefabs/UI/ZhuJieMian/TopMenu", go =>
        {
            go.AddComponent<PlayerMesInfo>();
            go.transform.Find("Button").gameObject.AddComponent<MyButton>();
        });
        Engine.Prefab("Prefabs/UI/FuBenFight/Buff/JiBanHint", go => go.AddComponent<BuffHint>());
        Engine.Prefab("Prefabs/WuDi/obstacle", go =>
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(1080, 100);
            // The three colliders match the lane x positions of the WuDi scene (-300, 0, 300),
            // each 280 wide inside the 1080x100 strip.
            foreach (var (name, x) in new[] { ("left", -300f), ("center", 0f), ("right", 300f) })
                Scenes.At(go.transform, name, x, 0, 280, 100).gameObject.AddComponent<Collider2D>();
        });
        Engine.Prefab("Prefabs/UI/ZhuXian/dungeon", go =>
        {
            go.transform.Find("lock");
            // These children start inactive.
            foreach (var hidden in new[] { "s1", "s2", "s3", "SaoDangDes" }) go.transform.Find(hidden).gameObject.SetActive(false);
        });
        Engine.Prefab("Prefabs/UI/ZhuXian/dungeon_Hint", go =>
        {
            go.AddComponent<DungeonHintInfo>();
            // Under bg, chuangguan sits at the right (x 200) and saodang at the left (x -200).
            Scenes.At(go.transform, "bg/chuangguan", 200, -300, 250, 100);
            Scenes.At(go.transform, "bg/saodang", -200, -300, 250, 100);
        });
        Engine.Prefab("Prefabs/UI/FeiDao/FeiDao", go =>
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(60, 60);
            // The knife is tagged Weapon and given a Collider2D, while the NaoHai player is tagged
            // Player.
            go.tag = "Weapon";
            go.AddComponent<Collider2D>();
        });
        Engine.Prefab("Prefabs/UI/FeiDao/Enemy", go =>
        {
            go.AddComponent<Collider2D>();
            // Enemies and props get both a Collider2D and their FeiDao component.
            go.AddComponent<FeiDao.Enemy>();
        });
        Engine.Prefab("Prefabs/UI/FeiDao/Prop", go =>
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(80, 80);
            go.AddComponent<Collider2D>();
            go.AddComponent<FeiDao.Prop>();
        });
    }
}
