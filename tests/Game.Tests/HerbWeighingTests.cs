using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    // M14 Herb weighing: herbs from the backpack are weighed on the scale against coins and dragged into the
    // three medicine bags; the bags holding the prescription finish the game.
    public class HerbWeighingTests : HostTest
    {
        Camera cam;

        void Press(Vector3 world, bool down)
        {
            var p = cam.WorldToScreenPoint(world);
            HostInput.Mouse(p.x, p.y);
            HostInput.MouseButton(0, down);
            Engine.Tick();
        }

        // Drags the herb on the scale into the bag.
        void Drag(Vector3 from, Vector3 to)
        {
            Press(from, true);
            Press(from, true);
            Press(to, true);
            Press(to, false);
        }

        static GameObject Piece(string name, string tag, Transform parent, Vector3 at, bool active = true)
        {
            var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(YaoCaiData)) { tag = tag };
            go.transform.SetParent(parent);
            go.transform.position = at;
            go.SetActive(active);
            return go;
        }

        [Fact]
        public void PrescriptionWeighedIntoTheThreeBags_FinishesTheGame()
        {
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData("herbTest", true);
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;   // as MainManager.LoadScene sets it
            Engine.Load<EventSystem>();
            var main = Engine.Load<MainManager>();
            Engine.Load<StageManager>();
            var canvas = Engine.Load<Canvas_Main>(c => Engine.Fill(c.BackPackPanle.AddComponent<BackPackManager>()));
            Engine.Load<AudioManager>(m => m.sounds = new[] { "dropYaoCai", "DownTray", "BalanceMove" }
                .Select(n => (AudioClip)Engine.Placeholder(null, n, typeof(AudioClip))).ToArray());
            Engine.Load<GameManager>();
            Engine.Load<TutorialsManager>();
            cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
            cam.orthographic = true;
            cam.transform.position = new Vector3(0, 0, -10);
            var game = Engine.Load<PickZhongYaoManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.pickZhongYao;
                m.YaoCaiSprites = Enumerable.Range(0, 12).Select(i => (Sprite)Engine.Placeholder(null, "herb" + i, typeof(Sprite))).ToArray();
                m.EndCartridgeBag = new List<Vector2> { new Vector2(107, 4), new Vector2(115, 6), new Vector2(108, 20) };
                m.YaoCai = Piece("YaoCai", "yaocai", m.transform, Vector3.zero);
                m.CartridgeBag.gameObject.AddComponent<BoxCollider2D>();
                m.CartridgeBag.position = new Vector3(5, -3, 0);
                for (int i = 0; i < 3; i++) Piece("Bag" + i, "yaobao", m.CartridgeBag, new Vector3(3 + 2 * i, 3, 0), false);
                Piece("Coin", "qian", m.QianChuan_Z, new Vector3(-5, -3, 0));
                Piece("Coin", "qian", m.QianChuan_C, new Vector3(-3, 0, 0), false);
            });
            Engine.Tick();
            canvas.BackPackDown(true);   // the backpack opened, to drop its herbs on the scale

            // Each herb dropped from the backpack on the scale (ToolUIManager's call), then dragged into a bag.
            void Weigh(string herb, int uses)
            {
                for (int i = 0; i < uses; i++) main.UseItem(herb, "336", game.YaoCai);
                Drag(Vector3.zero, game.CartridgeBag.position);
            }
            Weigh("107", 2);
            Weigh("115", 3);
            Press(new Vector3(-5, -3, 0), true);   // a second coin onto the scale: 20
            Press(new Vector3(-5, -3, 0), false);
            Assert.True(game.QianChuan_C.GetChild(0).gameObject.activeSelf);
            for (int i = 0; i < 2; i++) main.UseItem("108", "336", game.YaoCai);
            Engine.Tick(160);
            Assert.Equal(0f, game.BalancePointer.localEulerAngles.z, 2);   // 20 against 20: level
            Drag(Vector3.zero, game.CartridgeBag.position);

            var bags = game.CartridgeBag.Cast<Transform>().Select(t => t.GetComponent<YaoCaiData>()).ToList();
            Assert.Equal(new[] { "107", "115", "108" }, bags.Select(b => b.Tid));
            Assert.Equal(new[] { 4f, 6f, 20f }, bags.Select(b => b.Weight));
            Assert.Equal("20", DataManager.Instance.save.finishedYaoFang["108"]);
            Assert.False(game.Ghost.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.pickZhongYao).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["336"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
