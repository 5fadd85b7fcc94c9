/*
 * Two tests build the altar by hand and play it. Each has four plates in a row, each with interact
 * point 107 and an Offering, and a bell collider below them. Offerings 19 to 22 are set on the
 * plates through MainManager.UseItem, rearranged with mouse drags, and the bell is pressed. The
 * first test checks the saved order, the finish, the next talk on point 106 and the disabled bell.
 * The second checks that a drag onto an empty plate, followed by filling the freed plate, also
 * finishes the game.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M20 Altar offerings: the four offerings are set on the plates, dragged into the right order and the bell is rung.
    public class AltarOfferingsTests : MiniGameTest
    {
        [Fact]
        public void OfferingsSwappedIntoTheRightOrder_FinishTheGameWhenTheBellRings()
        {
            LoadScene();
            Engine.Load<BackPackManager>();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var plates = new List<GameObject>();
            var game = Engine.Load<OfferingsManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.woodenfishMusic;
                // The order the bell checks: 21 on plate 0, 19 on plate 1, 22 on plate 2 and 20 on
                // plate 3. Zeros in PlayerIndex mean every plate starts empty.
                m.CorrectIndex = new List<int> { 21, 19, 22, 20 };
                m.PlayerIndex = new List<int> { 0, 0, 0, 0 };
                // One sprite per offering id, named offering19 to offering22.
                m.OfferingSprites = Enumerable.Range(19, 4).Select(i => (Sprite)Engine.Placeholder(null, "offering" + i, typeof(Sprite))).ToArray();
                for (int i = 0; i < 4; i++)
                {
                    // The plates stand at x = -3, -1, 1 and 3.
                    var plate = Piece("Plate" + i, m.transform, -3 + 2 * i, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(InteractPoint), typeof(Offering));
                    plate.GetComponent<InteractPoint>().iid = "107";
                    plate.GetComponent<Offering>().PlateID = i;
                    plate.tag = "InteractPoint";
                    plates.Add(plate);
                }
                // The bell sits at (0, -3), the point pressed after the drags.
                Piece("bell", m.transform, 0, -3, typeof(BoxCollider2D)).tag = "bell";
            });
            Engine.Tick();

            // Sets the starting order 19, 20, 21, 22 on plates 0 to 3.
            for (int i = 0; i < 4; i++) MainManager.instance().UseItem((19 + i).ToString(), "107", plates[i]);
            Engine.Tick();
            // Traced as swaps: 19,20,21,22 becomes 21,20,19,22 after plates 0 and 2, then
            // 21,19,20,22 after plates 1 and 2, then 21,19,22,20 after plates 2 and 3, which is
            // CorrectIndex.
            Drag(plates[0].transform.position, plates[2].transform.position, 8);
            Drag(plates[1].transform.position, plates[2].transform.position, 8);
            Drag(plates[2].transform.position, plates[3].transform.position, 8);
            Press(new Vector3(0, -3, 0));

            // The order is saved as id strings, one per plate.
            Assert.Equal(new[] { "21", "19", "22", "20" }, Enumerable.Range(0, 4).Select(i => DataManager.Instance.save.muyujitanGongPin[i]));
            Assert.True(Finished(ConstPara.smallGame.woodenfishMusic));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["106"].currentCmd);
            // Once the game is finished, the bell takes no more presses.
            Assert.False(game.transform.Find("bell").GetComponent<BoxCollider2D>().enabled);
            Assert.Empty(Engine.Exceptions);
        }

        // An offering dragged onto an empty plate counts there: setting the last one in the emptied plate completes the order.
        [Fact]
        public void OfferingDraggedOntoAnEmptyPlate_ThenTheLastOneSet_FinishesTheGame()
        {
            LoadScene();
            Engine.Load<BackPackManager>();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var plates = new List<GameObject>();
            Engine.Load<OfferingsManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.woodenfishMusic;
                m.CorrectIndex = new List<int> { 21, 19, 22, 20 };
                m.PlayerIndex = new List<int> { 0, 0, 0, 0 };
                m.OfferingSprites = Enumerable.Range(19, 4).Select(i => (Sprite)Engine.Placeholder(null, "offering" + i, typeof(Sprite))).ToArray();
                for (int i = 0; i < 4; i++)
                {
                    var plate = Piece("Plate" + i, m.transform, -3 + 2 * i, 0, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(InteractPoint), typeof(Offering));
                    plate.GetComponent<InteractPoint>().iid = "107";
                    plate.GetComponent<Offering>().PlateID = i;
                    plate.tag = "InteractPoint";
                    plates.Add(plate);
                }
                Piece("bell", m.transform, 0, -3, typeof(BoxCollider2D)).tag = "bell";
            });
            Engine.Tick();

            // Plates 0 to 2 get 20, 19 and 22, and plate 3 stays empty.
            MainManager.instance().UseItem("20", "107", plates[0]);
            MainManager.instance().UseItem("19", "107", plates[1]);
            MainManager.instance().UseItem("22", "107", plates[2]);
            Engine.Tick();
            // Moves 20 onto empty plate 3, leaving plate 0 empty: 0, 19, 22, 20.
            Drag(plates[0].transform.position, plates[3].transform.position, 30);
            // Filling plate 0 with 21 completes 21, 19, 22, 20.
            MainManager.instance().UseItem("21", "107", plates[0]);
            Engine.Tick();
            Press(new Vector3(0, -3, 0));

            Assert.True(Finished(ConstPara.smallGame.woodenfishMusic));
            Assert.Empty(Engine.Exceptions);
        }
    }
}
