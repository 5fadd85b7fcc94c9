/*
 * Plays the dividing-water and tie-dye mini game through: a new save and an inactive player are
 * set up, the manager is loaded with two tagged cups and a hidden QTE bubble, one cup is poured
 * into the other, and then the bubble is tapped each time it shows. Cup builds each cup at a given
 * x with its capacity and content, and Tap clicks an object at its screen spot.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M29 Dividing water and tie-dye: pour until a cup holds 8, then tap every QTE bubble while the cloth is dyed.
    public class DivideWaterTests : HostTest
    {
        static void Tap(GameObject o)
        {
            // The main camera turns the world position into screen pixels, so the mouse lands on
            // the object's collider.
            var p = Camera.main.WorldToScreenPoint(o.transform.position);
            HostInput.Mouse(p.x, p.y);
            HostInput.MouseButton(0, true); Engine.Tick();
            HostInput.MouseButton(0, false); Engine.Tick();
        }

        static GameObject Cup(Transform parent, string name, float x, int max, int litre)
        {
            var go = new GameObject(name, typeof(BoxCollider2D)) { tag = "cup" };
            go.transform.SetParent(parent);
            go.transform.localPosition = new Vector3(x, 0, 0);
            var cup = go.AddComponent<Cup>();
            Engine.Fill(cup);
            cup.MaxLitre = max; cup.Litre = litre; cup.UpPos = 1;
            return go;
        }

        [Fact]
        public void PouringEightThenTappingEveryBubble_FinishesTheGame()
        {
            FirstScene.BootWithNewSave("x");
            FirstScene.AddInactivePlayer();
            HostSpine.Animations["TextSpine"] = new[] { "text0", "text1" };
            var game = Engine.Load<DivideWaterManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.splitWater_zaRanQTE;
                // Cup_0 is full at 10 and Cup_1 is empty with room for 8, so one pour leaves Cup_1
                // at exactly 8.
                m.Cup_0 = Cup(m.transform, "Cup_0", -3, 10, 10);
                m.Cup_1 = Cup(m.transform, "Cup_1", 3, 8, 0);
                m.QTESpine.name = "QTE";
                m.QTESpine.gameObject.AddComponent<CircleCollider2D>();
                // The bubble starts hidden; the game shows it itself, and the loop below waits for
                // that.
                m.QTESpine.gameObject.SetActive(false);
                // Two bubble spots give two rounds, matching the two taps below.
                m.QTEpos = new List<Vector3> { new Vector3(-2, 1, 0), new Vector3(2, -1, 0) };
                m.ClothSprites = new[] { "cloth0", "cloth1", "cloth2" }.Select(s => (Sprite)Engine.Placeholder(null, s, typeof(Sprite))).ToArray();
            });
            Engine.Tick();

            Tap(game.Cup_0); Engine.Tick(60);
            Tap(game.Cup_1); Engine.Tick(250);
            Assert.Equal(8, game.Cup_1.GetComponent<Cup>().Litre);
            Assert.True(DataManager.Instance.save.isSplitWater);
            Assert.True(game.TieDye.activeSelf);

            for (int i = 0; i < 2; i++)
            {
                // Waits at most 300 ticks, stopping as soon as the bubble shows.
                for (int n = 0; n < 300 && !game.QTESpine.gameObject.activeSelf; n++) Engine.Tick();
                Tap(game.QTESpine.gameObject);
                Engine.Tick(120);
            }

            Assert.Contains(((int)ConstPara.smallGame.splitWater_zaRanQTE).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("382"));   // FinishGame starts point 382
            // After both taps the cloth shows the last of its three sprites.
            Assert.Same(game.ClothSprites[2], game.TieDyeCloth.GetComponent<SpriteRenderer>().sprite);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
