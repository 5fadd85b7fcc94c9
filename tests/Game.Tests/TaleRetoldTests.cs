/*
 * Plays the tale-retold game by dragging picture pieces into five frames with the mouse. The piece
 * prefab, loaded from Resources, gets a collider, a sprite and a Canvas child with a Text before
 * the manager uses it. Frame builds the frames with ids 0 to 4 and member limits of 1, 2, 1, 2 and
 * 3. Drag finds the active piece with a given Aid, presses on it, moves to the frame and releases.
 * TaleIndex is 1 after the first family reaches the restaurant and 2 after the second, and the
 * game is then finished.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M32 Tale retold: drag the picture pieces into the frames until two families sit in the restaurant.
    public class TaleRetoldTests : HostTest
    {
        static Sprite Sprite(string name) => (Sprite)Engine.Placeholder(null, name, typeof(Sprite));

        /// <summary>
        /// Projects a world point to screen pixels through Camera.main, so mouse input lands on
        /// that object.
        /// </summary>
        static void Mouse(Vector3 world)
        {
            var p = Camera.main.WorldToScreenPoint(world);
            HostInput.Mouse(p.x, p.y);
        }

        static void Drag(TaleRetoldManager game, int aid, GameObject frame)
        {
            // Only active pieces are searched, and the first one with the matching Aid is taken.
            var atlas = game.AtlasParent.Cast<Transform>().First(t => t.gameObject.activeSelf && t.GetComponent<TaleAtlas>().Aid == aid);
            // Two ticks after pressing let the pick-up register before the mouse moves.
            Mouse(atlas.position); HostInput.MouseButton(0, true); Engine.Tick(2);
            Mouse(frame.transform.position); Engine.Tick();
            // Sixty ticks after release give the drop time to be handled before the next drag.
            HostInput.MouseButton(0, false); Engine.Tick(60);
        }

        static GameObject Frame(Transform parent, string fid, int max, float x)
        {
            var go = new GameObject("frame" + fid, typeof(BoxCollider2D)) { tag = "frame" };
            go.transform.SetParent(parent);
            go.transform.position = new Vector3(x, 2, 0);
            var frame = go.AddComponent<TaleFrame>();
            Engine.Fill(frame);
            frame.Fid = fid; frame.MaxMember = max;
            return go;
        }

        [Fact]
        public void TwoFamiliesInTheRestaurant_FinishTheGame()
        {
            FirstScene.BootWithNewSave("x");
            var atlas = Resources.Load<TaleAtlas>("TaleAtlas").gameObject;   // the piece prefab: collider, picture, name label
            atlas.tag = "atlas";
            atlas.AddComponent<CircleCollider2D>();
            atlas.AddComponent<SpriteRenderer>().sprite = Sprite("piece");
            new GameObject("Canvas", typeof(Text)).transform.SetParent(atlas.transform);
            var frames = new GameObject[5];
            var game = Engine.Load<TaleRetoldManager>(m =>
            {
                m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.storyWrite;
                m.AtlasProfad = atlas;
                m.AtlasParent.position = new Vector3(-3, -2, 0);
                m.Atlas = Enumerable.Range(0, 10).Select(i => Sprite("picture" + i)).ToList();
                m.AtlasName = Enumerable.Repeat("10", 10).ToArray();
                m.CompositionValue = new List<string> { "4_13_13", "4_25_25" };
                // Frame 4 takes up to 3 members, frames 1 and 3 up to 2, and frames 0 and 2 one
                // each. Their x positions run from -4 to 4, two units apart.
                for (int i = 0; i < 5; i++) frames[i] = Frame(m.FrameParent, i.ToString(), i == 4 ? 3 : i == 1 || i == 3 ? 2 : 1, -4 + 2 * i);
            });
            Engine.Tick(10);
            GameObject mountain = frames[2], room = frames[1], baby = frames[3], restaurant = frames[4];

            Drag(game, 3, mountain);                  // 3 meets 5 in the mountains
            Drag(game, 1, room); Drag(game, 3, room);     // 1 and 3 marry
            Drag(game, 1, baby); Drag(game, 3, baby);     // and have 13
            Drag(game, 1, restaurant); Drag(game, 3, restaurant); Drag(game, 13, restaurant);
            // One family (1, 3 and 13) is now in the restaurant.
            Assert.Equal(1, game.TaleIndex);
            Drag(game, 2, room); Drag(game, 5, room);
            Drag(game, 2, baby); Drag(game, 5, baby);
            Drag(game, 2, restaurant); Drag(game, 5, restaurant); Drag(game, 25, restaurant);

            Assert.Equal(2, game.TaleIndex);
            Assert.Contains(((int)ConstPara.smallGame.storyWrite).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("460"));   // FinishGame starts point 460
            Assert.Empty(Engine.Exceptions);
        }
    }
}
