// Scene 04_FightFuBen: the endless XinMo challenge. The line-up (Formation: shop, 15 slots laid out 5 layers × 3,
// start/refresh/auto-buy buttons), the fight positions, the two Players, the result panel; FuBenGameManager with
// Auto.AutoBuy and Auto.AutoBuyCard. Slot index i: layer i / 3 (x), row i % 3 (row 0 faces the enemy).
using System.Collections.Generic;
using Auto;
using UnityEngine;
using UnityEngine.UI;

static partial class Scenes
{
    /// <summary>
    /// Slot names run 1 to 15, so name n is slot index n - 1, which is the numbering
    /// AutoBuyCard.BuyOneCard uses when it passes pos + 1.
    /// </summary>
    [Scene("04_FightFuBen")]
    static void FightFuBen()
    {
        var canvas = Canvas().transform;
        var self = new List<Transform>();
        var enemy = new List<Transform>();
        for (int i = 0; i < 15; i++)
        {
            // Index i gives column i / 3 and row i % 3. For example, i = 7 gives x = (2 - 2) * 200
            // = 0, a self y of -200 - 1 * 240 = -440 and an enemy y of 160 + 240 = 400, so row 0
            // of each side is the one nearest the middle.
            float x = (i / 3 - 2) * 200;
            self.Add(At(canvas, "Pos/SelfPos/" + (i + 1), x, -200 - i % 3 * 240, 180, 220));
            enemy.Add(At(canvas, "Pos/EnemyPos/" + (i + 1), x, 160 + i % 3 * 240, 180, 220));
        }
        At(canvas, "Player", 0, -880).gameObject.AddComponent<Player>();
        At(canvas, "Enemy", 0, 880).gameObject.AddComponent<Player>().isEnemy = true;

        var formation = canvas.Find("Formation");
        for (int i = 0; i < 15; i++)
        {
            // This uses the same x and y as Pos/SelfPos, so each line-up slot sits over the place
            // where its card fights.
            var slot = At(formation, "Content_lineup/" + (i + 1), (i / 3 - 2) * 200, -200 - i % 3 * 240, 180, 220);
            At(slot, "Image", 0, 0, 180, 220).GetComponent<Image>();
        }
        At(formation, "Content_cards", 0, 300, 1000, 260).GetComponent<Image>();
        At(formation, "Buffs", 0, 560);
        var star = At(formation, "Button_star", 300, 60, 240, 100);
        var refresh = At(formation, "Button_ref", -300, 60, 240, 100);
        At(formation, "BuyAuto", 300, -880, 240, 100).Find("Text").GetComponent<Text>().text = "启用自动购买";
        // This is the label AutoBuyCard puts back on BuyAutoCard when it stops by itself.
        At(formation, "BuyAutoCard", -300, -880, 240, 100).Find("Text").GetComponent<Text>().text = "启用自动购买";

        At(canvas, "Time", 420, 880);
        At(canvas, "ShuoMing", 0, 700).gameObject.SetActive(false);

        var result = canvas.Find("FightResult");
        var next = At(result, "Button", 0, -300, 300, 120);
        result.gameObject.SetActive(false);

        var go = new GameObject("GameManager");
        var mgr = go.AddComponent<FuBenGameManager>();
        mgr.selfTrfs = self;
        mgr.enemyTrfs = enemy;
        mgr.fightResult = result.gameObject;
        // AutoBuy and AutoBuyCard find FuBenGameManager with GetComponent, so both must sit on
        // this same object.
        go.AddComponent<AutoBuy>();
        go.AddComponent<AutoBuyCard>();
        Button(star, () => mgr.OnClickStarGameWithLineUpFinish(formation.gameObject));
        Button(refresh, mgr.UpdateCardsInShow);
        Button(next, () => mgr.OnClickNextLevel(1));
    }
}
