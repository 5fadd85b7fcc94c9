/*
 * Places porcelain on four shelf grids through MainManager.UseItem against point 346. Results are
 * read from the save's setCiQiPos map, the player's tools and each grid's children. One piece is
 * first placed and clicked back to show the return path. The four answer pieces then go to the
 * grids listed in ConstPara.cqOrderAnser_gid, in the order of cqOrderAnser_tid, which finishes the
 * game.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M38 Shelf porcelain: porcelain used on the shelf's places (MainManager.UseItem on point 346) stands there; a click
    // takes one back; the order in ConstPara.cqOrderAnser finishes the game.
    public class ShelfPorcelainTests : HostTest
    {
        /// <summary>
        /// The grid object is passed as the use target, which is how a piece is tied to one grid.
        /// </summary>
        static void Use(string tid, Transform grid) => MainManager.instance().UseItem(tid, "346", grid.gameObject);

        [Fact]
        public void PorcelainInTheAnswersOrder_FinishesTheGame()
        {
            FirstScene.FirstPersonWithTools(ConstPara.cqOrderAnser_tid);
            var game = Engine.Load<ShuJiaOrderManager>(m =>
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.mishiHuojia;
                var skip = new GameObject("HUD").transform;
                skip.SetParent(m.transform);
                new GameObject("EntryButton").transform.SetParent(skip);
                new GameObject("Skip").transform.SetParent(skip.GetChild(0));
                m.ciqiPrefab = Resources.Load<GameObject>("ciqi");
                m.ciqiSp = Enumerable.Range(0, 4).Select(i => (Sprite)Engine.Placeholder(null, "ciqi" + i, typeof(Sprite))).ToArray();
                for (int i = 0; i < 4; i++)
                {
                    // Each grid gets the InteractPoint tag and a 2D collider at x = -3, -1, 1, 3,
                    // so a click at its position hits it. Its gid is the index as a string, the
                    // form of the setCiQiPos keys checked below, such as "0".
                    var grid = new GameObject("grid" + i, typeof(BoxCollider2D)) { tag = "InteractPoint" };
                    grid.AddComponent<ShuJiaGrid>().gid = i.ToString();
                    grid.AddComponent<InteractPoint>().iid = "346";
                    grid.transform.SetParent(m.girdRoot);
                    grid.transform.position = new Vector3(-3 + 2 * i, 0, 0);
                }
            });
            Engine.Tick();
            var grids = game.girdRoot;

            Use("92", grids.GetChild(0));
            Assert.Equal("92", DataManager.Instance.save.setCiQiPos["0"]);
            FirstScene.Click(grids.GetChild(0).position);   // take it back
            Assert.Empty(DataManager.Instance.save.setCiQiPos);
            Assert.Contains("92", DataManager.Instance.player.hasTools);
            Assert.Equal(0, grids.GetChild(0).childCount);

            // Each answer grid index is parsed from its string gid, the same form as the grid ids
            // set above.
            for (int i = 0; i < 4; i++) Use(ConstPara.cqOrderAnser_tid[i], grids.GetChild(int.Parse(ConstPara.cqOrderAnser_gid[i])));

            Assert.Same(game.ciqiSp[3], grids.GetChild(3).GetChild(0).GetComponent<SpriteRenderer>().sprite);
            Assert.Contains(((int)ConstPara.smallGame.mishiHuojia).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("346"));   // FinishGame starts point 346
            Assert.Empty(Engine.Exceptions);
        }
    }
}
