/*
 * Plays the stone-mural game by using axe pieces on four places that all carry point 563. Each
 * place has four picture children. It first puts tool 126 on place 0, sees child 2 shown, clicks
 * to take it back, and checks that setFuZiPos is empty and the child hidden again. It then uses
 * the tools of ConstPara.spOrderAnser_tid on the places of spOrderAnser_gid, and expects the game
 * and point 563 to be recorded as finished.
 */
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M39 Stone mural: axe pieces used on the mural's places (MainManager.UseItem on point 563) show there; a click takes
    // one back; the order in ConstPara.spOrderAnser (GameSkip's) finishes the game.
    public class StoneMuralTests : HostTest
    {
        /// <summary>
        /// Every place carries point 563, so the grid object passed in is what tells the places
        /// apart.
        /// </summary>
        static void Use(string tid, Transform grid) => MainManager.instance().UseItem(tid, "563", grid.gameObject);

        [Fact]
        public void PiecesInTheAnswersOrder_FinishTheGame()
        {
            FirstScene.FirstPersonWithTools(ConstPara.spOrderAnser_tid);
            var game = Engine.Load<StonePictureExManager>(m =>
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.pictureEx;
                var hud = new GameObject("HUD").transform;
                hud.SetParent(m.transform);
                new GameObject("Skip").transform.SetParent(hud);
                for (int i = 0; i < 4; i++)
                {
                    var grid = new GameObject("grid" + i, typeof(BoxCollider2D)) { tag = "InteractPoint" };
                    grid.AddComponent<StonePictureGrid>().gid = i.ToString();
                    grid.AddComponent<InteractPoint>().iid = "563";
                    grid.transform.SetParent(m.girdRoot);
                    // Places sit at x = -3, -1, 1 and 3, two units apart, so a click on one
                    // place's position hits only that place.
                    grid.transform.position = new Vector3(-3 + 2 * i, 0, 0);
                    for (int k = 0; k < 4; k++) new GameObject("piece" + k).transform.SetParent(grid.transform);   // the four pictures
                }
            });
            Engine.Tick();
            var grids = game.girdRoot;

            Use("126", grids.GetChild(0));
            Assert.True(grids.GetChild(0).GetChild(2).gameObject.activeSelf);
            FirstScene.Click(grids.GetChild(0).position);   // take it back
            Assert.Empty(DataManager.Instance.save.setFuZiPos);
            Assert.False(grids.GetChild(0).GetChild(2).gameObject.activeSelf);

            // The i-th answer tool goes onto the place whose index is the i-th answer gid.
            for (int i = 0; i < 4; i++) Use(ConstPara.spOrderAnser_tid[i], grids.GetChild(int.Parse(ConstPara.spOrderAnser_gid[i])));

            Assert.True(grids.GetChild(1).GetChild(3).gameObject.activeSelf);   // 125's picture
            Assert.Contains(((int)ConstPara.smallGame.pictureEx).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("563"));   // FinishGame starts point 563
            Assert.Empty(Engine.Exceptions);
        }
    }
}
