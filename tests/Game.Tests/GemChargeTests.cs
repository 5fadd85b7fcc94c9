/*
 * Tests gem charging by calling MainManager.useItemDelegate, as using a bag item on the holder
 * would, then clicking the holder at its world point. The first use stores the gem's id in
 * save.curentChargeGem; clicking before the charge is done shows hint 596 and leaves gem 19 in the
 * bag. A second use and 160 ticks bring hint 597, and the click then puts shining gem 21 in the
 * bag and clears the stored id.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M41 Gem charging: a gem used on the holder (MainManager.useItemDelegate) charges; taken off early it comes
    // back as it was, taken off charged it is the shining gem.
    public class GemChargeTests : HostTest
    {
        static void ClickGem(GemChargeManager game) => FirstScene.Click(game.InteractPoint.transform.position);

        [Fact]
        public void TakingOffTheChargedGem_GivesTheShiningGem()
        {
            FirstScene.FirstPersonWithTools("19");
            var game = Engine.Load<GemChargeManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.none;
                // GemID, ShineGemID and GemColors line up by index, so gem 19 charges into 21 and
                // shows red.
                m.GemID = new() { "19", "20" };
                m.ShineGemID = new() { "21", "22" };
                m.GemColors = new() { Color.red, Color.green };
                // The collider lets the click at (3, 2) hit the holder.
                m.InteractPoint.AddComponent<BoxCollider2D>();   // the gem holder
                m.InteractPoint.transform.position = new Vector3(3, 2, 0);
            });
            Engine.Tick();
            // The item list is the used tool's id followed by the object it was used on.
            void Use() => MainManager.instance().useItemDelegate(new List<object> { "19", game.InteractPoint });

            Use();
            Assert.Equal("19", DataManager.Instance.save.curentChargeGem);
            Engine.Tick(50);
            ClickGem(game);   // not charged yet
            Assert.Equal(DataManager.Instance.getTextByLanguage("596"), Canvas_Main.instance().HintLine.text);
            Assert.Contains("19", DataManager.Instance.player.hasTools);
            Assert.DoesNotContain("21", DataManager.Instance.player.hasTools);

            // The second use gives the charge its time; the 160 ticks that follow let it finish.
            Use();
            Engine.Tick(160);
            Assert.Equal(DataManager.Instance.getTextByLanguage("597"), Canvas_Main.instance().HintLine.text);
            ClickGem(game);

            // The charged gem comes off as 21, and the holder keeps its InteractPoint tag for the
            // next gem.
            Assert.Contains("21", DataManager.Instance.player.hasTools);
            Assert.Equal("", DataManager.Instance.save.curentChargeGem);
            Assert.Equal("InteractPoint", game.InteractPoint.tag);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
