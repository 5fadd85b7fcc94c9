/*
 * Drives the flip-and-match mini-game through its picture buttons. Open makes a new save, loads
 * the managers the game reads, then the LinkGameManager with six picture sprites, twelve floor
 * sprites and twelve picture buttons, and ticks once so the floor is laid. The first test finds
 * the pairs by grouping tiles on their shown sprite and clicks each pair. The second clicks two
 * unlike pictures and then a third, to show that only two tiles turn at once and that a mismatch
 * turns back. Both tests wait fixed tick counts, then read the game's public fields.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M13 Flip and match: each picture button turns its floor tile; two tiles of the same picture stay turned,
    // and when all are matched the floor turns over in order and the flagpole rises.
    public class FlipMatchTests : HostTest
    {
        /// <summary>
        /// Builds n sprites named name0 to name(n-1) through Engine.Placeholder; Sprites("floor",
        /// 12) gives floor0 … floor11, which the first test later matches against each tile's back.
        /// </summary>
        static Sprite[] Sprites(string name, int n) => Enumerable.Range(0, n).Select(i => (Sprite)Engine.Placeholder(null, name + i, typeof(Sprite))).ToArray();

        LinkGameManager Open()
        {
            // The save is made before any manager loads, since finishing the game writes into
            // DataManager.Instance.player, which the first test reads.
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("linkTest", true);
            Engine.Load<EventSystem>();
            Engine.Load<MainManager>();
            Engine.Load<StageManager>();
            Engine.Load<Canvas_Main>();
            // AudioManager.sounds holds just these three clips, made from their names.
            Engine.Load<AudioManager>(m => m.sounds = new[] { "OpenStoneBoard", "rotateStoenBoard", "OpenStoneDoor" }
                .Select(n => (AudioClip)Engine.Placeholder(null, n, typeof(AudioClip))).ToArray());
            Engine.Load<GameManager>();
            Engine.Load<TutorialsManager>();
            // The game is set up before its first tick: the sgid is what finishing records, and
            // the twelve Picture buttons under PictureParent are indexed by each tile's child
            // field.
            var game = Engine.Load<LinkGameManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.lianlianKan;
                m.PictureSprites = Sprites("picture", 6).ToList();
                m.FloorTileSprites = Sprites("floor", 12).ToList();
                m.CentreBacks = Sprites("centre", 4);
                for (int i = 0; i < 12; i++)
                    new GameObject("Picture" + i, typeof(Image), typeof(Button), typeof(Picture)).transform.SetParent(m.PictureParent);
            });
            // One tick lets the game lay out its floor tiles before a test reads them.
            Engine.Tick();
            return game;
        }

        [Fact]
        public void AllPairsMatched_RaiseTheFlagpoleAndFinishTheGame()
        {
            var game = Open();
            // the tiles laid out at random: the two pictures whose tiles show the same image
            var tiles = game.FloorTileParent.Cast<Transform>().Select(t => t.GetComponent<FloorTile>()).Where(t => t.child >= 0).ToList();
            // Only tiles whose child is 0 or more are kept, and all twelve pictures must have one.
            Assert.Equal(12, tiles.Count);
            // Grouping on the shown sprite yields each pair's two picture indexes, for example {3,
            // 8} when the tiles for pictures 3 and 8 show the same image.
            var pairs = tiles.GroupBy(t => t.Tile.sprite).Select(g => g.Select(t => t.child).ToArray()).ToList();
            Assert.Equal(6, pairs.Count);
            foreach (var pair in pairs)
            {
                // The 25 ticks give the first tile time to turn before the second click; the 150
                // ticks after the second cover the match, after which the second picture's Picture
                // component is disabled.
                HostInput.Click(game.PictureParent.GetChild(pair[0]).gameObject);
                Engine.Tick(25);
                HostInput.Click(game.PictureParent.GetChild(pair[1]).gameObject);
                Engine.Tick(150);
                Assert.False(game.PictureParent.GetChild(pair[1]).GetComponent<Picture>().enabled);
            }
            // The 500 ticks after the last pair cover the floor turning over in order and the
            // flagpole rising.
            Engine.Tick(500);

            // Each tile's back then shows the floor sprite at its own child index, so the tile of
            // picture 4 shows floor4.
            Assert.All(tiles, t => Assert.Equal(game.FloorTileSprites[t.child], t.Back.sprite));
            Assert.True(game.Flagpole.activeSelf);
            // The flagpole ends at local y 4, compared to three decimals.
            Assert.Equal(4f, game.Flagpole.transform.localPosition.y, 3);
            // Finishing adds the game's sgid to finishedSmallGame as a string and moves
            // interaction point 343 to talk$0.
            Assert.Contains(((int)ConstPara.smallGame.lianlianKan).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["343"].currentCmd);
            // the second tile of each matched pair judges the list the first one emptied (DOTween's safe mode logs it in Unity)
            Assert.Equal(6, Engine.Exceptions.Count);
            Assert.All(Engine.Exceptions, e => Assert.IsType<ArgumentOutOfRangeException>(e));
        }

        [Fact]
        public void TwoDifferentPictures_TurnBackAfterTheirTime_AndAThirdWaits()
        {
            var game = Open();
            var tiles = game.FloorTileParent.Cast<Transform>().Select(t => t.GetComponent<FloorTile>()).Where(t => t.child >= 0).ToList();
            // b has a different image from a, so the two cannot match; c is any other tile.
            var a = tiles[0];
            var b = tiles.First(t => t.Tile.sprite != a.Tile.sprite);
            var c = tiles.First(t => t != a && t != b);
            Picture Pic(FloorTile t) => game.PictureParent.GetChild(t.child).GetComponent<Picture>();
            // Facing compares the tile's local forward with (0, 0, z) within 0.01: z = -1 is
            // turned over and z = 1 is turned back.
            bool Facing(FloorTile t, float z) => (t.transform.localRotation * Vector3.forward - new Vector3(0, 0, z)).magnitude < 0.01f;

            HostInput.Click(Pic(a).gameObject);
            Engine.Tick(25);
            // The third click lands in the same frame as the second, with no tick between them.
            HostInput.Click(Pic(b).gameObject);
            HostInput.Click(Pic(c).gameObject);   // two are turned already
            Engine.Tick(80);
            // RotIndex counts the turned tiles and RotObject holds them in click order; c is not
            // among them.
            Assert.Equal(2, game.RotIndex);
            Assert.Equal(new[] { a.gameObject, b.gameObject }, game.RotObject);
            // c's Picture still reports isBack, so the third click turned nothing.
            Assert.True(Pic(c).isBack);
            Assert.True(Facing(a, -1));            // turned over
            Engine.Tick(200);                      // their time over, both turn back

            // After a mismatch both are cleared, unlike a matched pair, whose Picture stays
            // disabled.
            Assert.Equal(0, game.RotIndex);
            Assert.Empty(game.RotObject);
            // Both pictures are back and enabled again, so they can be chosen once more.
            Assert.True(Pic(a).isBack && Pic(b).isBack && Pic(a).enabled && Pic(b).enabled);
            Assert.True(Facing(a, 1) && Facing(b, 1));
            // With no pair matched, the flagpole stays hidden.
            Assert.False(game.Flagpole.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
