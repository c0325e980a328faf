// Scene 100Loading: the progress bar that opens ReadDate.sceneName; LoadingMgr.
static partial class Scenes
{
    [Scene("100Loading")]
    static void Loading()
    {
        var canvas = Canvas();
        At(canvas.transform, "Slider", 0, -500, 800, 40);
        canvas.AddComponent<LoadingMgr>();
    }
}
