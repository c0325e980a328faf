// Scene 101YuYan: the story CG with its Skip button; CGMgr.
static partial class Scenes
{
    [Scene("101YuYan")]
    static void YuYan()
    {
        var canvas = Canvas();
        At(canvas.transform, "Skip", 400, 850, 200, 100);
        canvas.AddComponent<CGMgr>();
    }
}
