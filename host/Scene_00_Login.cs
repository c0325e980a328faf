// Scene 00_Login: the loading bar, the start text with its restart button, the restart hint; LoginGame.
using UnityEngine;

static partial class Scenes
{
    [Scene("00_Login")]
    static void Login()
    {
        var canvas = Canvas();
        At(canvas.transform, "BG", 0, 0, 1080, 1920).GetComponent<UnityEngine.UI.Image>();
        At(canvas.transform, "Slider", 0, -500, 800, 40).gameObject.SetActive(false);
        var text = At(canvas.transform, "Text", 0, -700, 600, 100);
        At(text, "Restart", 0, -150, 300, 80);
        text.gameObject.SetActive(false);
        var hint = At(canvas.transform, "Hint", 0, 0, 800, 500);
        At(hint, "affirm", -200, -150, 250, 100);
        At(hint, "cancel", 200, -150, 250, 100);
        hint.gameObject.SetActive(false);
        canvas.AddComponent<LoginGame>();
    }
}
