/*
 * Builds the crown game with two gems, "23" at (-2, -2) and "24" at (2, -2), and with lists of
 * colours, shine sprites, emitted sprites and positions lined up by gem index. Using items 0, 23
 * and 24 on interact point 375 through MainManager starts the game. The first test clicks gem 24
 * and checks that the save records it, the crown turns red, the red shine shows, the emitted
 * sprite sits at (0, 2) and the gem's own sprite hides, then clicks the crown to take the gem back
 * out. The second clicks the empty crown first and then still moves gem 24 in.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M18 Crown and gems: with the crown and the glowing gems used on the crown's point (MainManager.UseItem on 375), a clicked gem moves into the crown and lights it.
    public class CrownGemsTests : MiniGameTest
    {
        [Fact]
        public void ClickedGemLightsTheCrown_AndClickingTheCrownGemTakesItOut()
        {
            LoadScene("Emitted");
            Engine.Load<BackPackManager>();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var red = (Sprite)Engine.Placeholder(null, "redShine", typeof(Sprite));
            var game = Engine.Load<CrownGameManager>(m =>
            {
                // The lists line up by index: index 1 is gem "24", with red, the red shine sprite
                // and position (0, 2).
                m.ShineGemID = new List<string> { "23", "24" };
                m.GemColors = new List<Color> { Color.green, Color.red };
                m.ShineSprites = new List<Sprite> { (Sprite)Engine.Placeholder(null, "greenShine", typeof(Sprite)), red };
                m.EmittedSprites = new List<Sprite> { null, null };
                m.EmittedPos = new List<Vector2> { new Vector2(0, 1), new Vector2(0, 2) };
                m.CrownGem.transform.localPosition = new Vector3(0, 2, 0);
                m.Gems = new[] { "23", "24" }.Select((id, i) =>
                {
                    // x = -2 + 4i puts gem 23 at -2 and gem 24 at 2.
                    var gem = Piece("Gem" + id, m.transform, -2 + 4 * i, -2, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(CrownGem));
                    gem.GetComponent<CrownGem>().GemID = id;
                    return gem.transform;
                }).ToArray();
            });
            Engine.Tick();
            // Gives the point id 375, the id UseItem is called with below.
            game.InteractPoint.AddComponent<InteractPoint>().iid = "375";
            // Item 0 and both gems are used in turn; after all three the point hides.
            foreach (var tid in new[] { "0", "23", "24" }) MainManager.instance().UseItem(tid, "375", game.InteractPoint);
            Assert.False(game.InteractPoint.activeSelf);   // all used: the game starts

            // (2, -2) is where gem 24 was placed.
            Press(new Vector3(2, -2, 0));
            Engine.Tick(60);

            Assert.Equal("24", DataManager.Instance.save.curentUsedGem);
            Assert.Equal(Color.red, game.CrownGem.GetComponent<SpriteRenderer>().color);
            Assert.Same(red, game.Shine.GetComponent<SpriteRenderer>().sprite);
            // Matches EmittedPos[1], the entry for gem 24.
            Assert.Equal(new Vector3(0, 2, 0), game.Emitted.transform.localPosition);
            Assert.False(game.Gems[1].GetComponent<SpriteRenderer>().enabled);

            // (0, 2) is the crown slot's position, so this press takes the gem back out.
            Press(new Vector3(0, 2, 0));
            Engine.Tick(60);

            // Taking the gem out leaves an empty string, not null, in the save.
            Assert.Equal("", DataManager.Instance.save.curentUsedGem);
            Assert.False(game.Shine.activeSelf);
            Assert.True(game.Gems[1].GetComponent<SpriteRenderer>().enabled);
            Assert.Empty(Engine.Exceptions);
        }

        // Clicking the empty crown slot does nothing: a gem clicked afterwards still moves into the crown.
        [Fact]
        public void EmptyCrownClicked_ThenAGemStillMovesIn()
        {
            LoadScene("Emitted");
            Engine.Load<BackPackManager>();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var game = Engine.Load<CrownGameManager>(m =>
            {
                m.ShineGemID = new List<string> { "23", "24" };
                m.GemColors = new List<Color> { Color.green, Color.red };
                // No shine sprites here; this test checks only which gem ends up in the crown.
                m.ShineSprites = new List<Sprite> { null, null };
                m.EmittedSprites = new List<Sprite> { null, null };
                m.EmittedPos = new List<Vector2> { new Vector2(0, 1), new Vector2(0, 2) };
                m.CrownGem.transform.localPosition = new Vector3(0, 2, 0);
                m.Gems = new[] { "23", "24" }.Select((id, i) =>
                {
                    var gem = Piece("Gem" + id, m.transform, -2 + 4 * i, -2, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(CrownGem));
                    gem.GetComponent<CrownGem>().GemID = id;
                    return gem.transform;
                }).ToArray();
            });
            Engine.Tick();
            game.InteractPoint.AddComponent<InteractPoint>().iid = "375";
            foreach (var tid in new[] { "0", "23", "24" }) MainManager.instance().UseItem(tid, "375", game.InteractPoint);

            // Clicking the crown while no gem is in it comes first.
            Press(new Vector3(0, 2, 0));
            Engine.Tick(60);
            Press(new Vector3(2, -2, 0));
            Engine.Tick(60);

            Assert.Equal("24", DataManager.Instance.save.curentUsedGem);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
