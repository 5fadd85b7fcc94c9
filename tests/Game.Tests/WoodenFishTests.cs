using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M19 Wooden fish: the fish is struck while each passing note lies on the board; five hits show the items' places.
    public class WoodenFishTests : MiniGameTest
    {
        [Fact]
        public void FishStruckOnFiveNotes_ShowsTheItemsAndStartsTheCoolDown()
        {
            LoadScene("MuYuYin", "click_addtive", "click_passive");
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            DataManager.Instance.player.gainedTools.Add("23");
            var canvas = Canvas_Main.instance();
            var panel = canvas.MuYuPanle;
            panel.MutePrefab.transform.localPosition = new Vector3(-4, 0, 0);
            panel.MutePrefab.AddComponent<BoxCollider2D>();
            panel.MutePrefab.tag = "UI";
            panel.endPos.localPosition = new Vector3(4, 0, 0);
            var board = Piece("MusicBoard", panel.transform, 0, 0, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(MuYuMusicBoard));
            board.GetComponent<BoxCollider2D>().isTrigger = true;
            board.GetComponent<Rigidbody2D>().isKinematic = true;
            board.GetComponent<MuYuMusicBoard>().panle = panel;
            var point = Piece("InteractPoint", null, 5, 5, typeof(BoxCollider2D), typeof(InteractPoint));
            canvas.GameUIUpdate(false);
            Engine.Tick();

            HostInput.Click(canvas.MuYuBtn.btn.gameObject);
            GameObject struck = null;
            for (int frame = 0; frame < 1500 && DataManager.Instance.save.MuYuCD.getValue() == 0; frame++)
            {
                if (panel.isInAear && panel.clickMute != null && panel.clickMute != struck)
                {
                    struck = panel.clickMute;
                    HostInput.Click(panel.muyuAtr.gameObject);
                }
                Engine.Tick();
            }

            Assert.Equal(5, DataManager.Instance.save.MuYuCD.getValue());
            Assert.False(panel.content.activeSelf);
            Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == panel.ItemInsPrefab.name + "(Clone)" && t.position == point.transform.position);
            Assert.Equal(DataManager.Instance.languageModles["1606"].getContent(DataManager.Instance.language), canvas.HintLine.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
