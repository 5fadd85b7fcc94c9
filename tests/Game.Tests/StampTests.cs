using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M35 Stamps: the seal swings over the red paper; a click stamps it, and only a stamp on the paper's middle
    // gives the signed paper.
    public class StampTests : HostTest
    {
        /// <summary>
        /// Steps 4 ms at a time until the seal's x offset from the paper satisfies the test, then
        /// clicks and gives the stamp 120 frames.
        /// </summary>
        static void ClickWhen(StampManager game, System.Func<float, bool> at)
        {
            while (!at(game.Seal.transform.localPosition.x - game.RedPaper.transform.localPosition.x)) Engine.Tick(1, 0.004f);
            HostInput.MouseButton(0, true); Engine.Tick();
            HostInput.MouseButton(0, false); Engine.Tick(120);
        }

        [Fact]
        public void StampingTheMiddleOfThePaper_GivesTheSignedPaper()
        {
            FirstScene.FirstPersonWithTools();
            var game = Engine.Load<StampManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.stamp;
                m.SealID = new() { "39", "40", "41" };
                m.SignPaperID = new() { "52", "53", "54" };
                m.TrailSprites = Enumerable.Range(0, 3).Select(i => (Sprite)Engine.Placeholder(null, "trail" + i, typeof(Sprite))).ToList();
            });
            Engine.Tick();

            game.Interacts.AddComponent<InteractPoint>().iid = "210";   // the red paper's point
            MainManager.instance().UseItem("40", "210", game.Interacts);   // UseItemEffect hands tool 40 to StampPlay
            Assert.True(game.Seal.activeSelf);
            // A stamp away from the middle gives nothing and leaves the seal out for another try.
            ClickWhen(game, d => System.Math.Abs(d) > 2);
            Assert.DoesNotContain("53", DataManager.Instance.player.hasTools);
            Assert.True(game.Seal.activeSelf);
            ClickWhen(game, d => System.Math.Abs(d) < 0.05f);

            // Seal 40 sits at index 1 of SealID, so it yields 53, index 1 of SignPaperID.
            Assert.Contains("53", DataManager.Instance.player.hasTools);
            Assert.False(game.Seal.activeSelf);
            Assert.True(game.Interacts.activeSelf);
            Assert.False(game.SkipBut.gameObject.activeSelf);   // GameDecide ran to its end: tool panel, autosave
            Assert.Empty(Engine.Exceptions);
        }
    }
}
