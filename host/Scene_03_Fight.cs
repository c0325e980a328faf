// Scene 03_Fight: the story fight. The enemy's 15 places and boss on top, the 15 line-up slots (5 columns of
// 3, the front row nearest the enemy) in the middle, the player's boss, the start buttons and the card list below;
// the fight result, the stage description and the stage-1 clouds and masks; the Player objects before GameManager.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    [Scene("03_Fight")]
    static void Fight()
    {
        var canvas = Canvas().transform;
        var enemyTrfs = new List<Transform>();
        var selfTrfs = new List<Transform>();
        for (int i = 0; i < 15; i++)
        {
            float x = -400 + i / 3 * 200;
            enemyTrfs.Add(At(canvas, "Pos/EnemyPos/" + (i + 1), x, 250 + i % 3 * 150, 150, 140));
            var slot = At(canvas, "Formation/Content_lineup/" + (i + 1), x, -150 - i % 3 * 150, 150, 140);
            At(slot, "Image", 0, 0, 150, 140).GetComponent<Image>();
            selfTrfs.Add(slot);
        }
        canvas.Find("Formation/CardLineUp");
        At(canvas, "Formation/Content_cards", 0, -820, 1080, 200);
        At(canvas, "Formation/Content_cards/Viewport", 0, 0, 1080, 200).GetComponent<Image>();
        canvas.Find("Formation/Content_cards/Viewport/Content");
        At(canvas, "Enemy", 0, 780, 200, 200).gameObject.AddComponent<Player>().isEnemy = true;
        At(canvas, "Player", 0, -630, 180, 180).gameObject.AddComponent<Player>();
        At(canvas, "Time", 430, 850, 150, 80);
        foreach (var n in new[] { "Yun", "waite", "CardTemp/Mask1", "CardTemp/Mask2", "ShuoMing" })
            canvas.Find(n).gameObject.SetActive(false);
        var result = canvas.Find("FightResult");
        for (int i = 1; i <= 4; i++) At(result, "Button_" + i, i % 2 == 1 ? -200 : 200, i <= 2 ? -300 : -420, 250, 100);
        result.gameObject.SetActive(false);
        var formation = canvas.Find("Formation").gameObject;

        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        var gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.selfTrfs = selfTrfs;
        gm.enemyTrfs = enemyTrfs;
        gm.fightResult = result.gameObject;
        gm.NewHands_3 = Resources.Load<GameObject>("Prefabs/UI/NewHands/NewHands_3");
        gm._camera = camera;

        Button(At(canvas, "StarGame/Button", 350, -600, 250, 100), () => gm.OnClickStarGameWithLineUpFinish(formation));
        Button(At(canvas, "StarGame/YiJianShangZhen", -350, -600, 250, 100));
        Button(result.Find("Button_1"), () => gm.OnClickGetAward(1));
        Button(result.Find("Button_2"), () => gm.OnClickGetAward(2));
        Button(result.Find("Button_3"), () => gm.OnClickNextLevel(1));
        Button(result.Find("Button_4"), () => gm.OnClickNextLevel(0));
    }
}
