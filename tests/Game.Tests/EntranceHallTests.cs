using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // M40 Entrance hall items: tools 77 and 78 used on point 363 and 97 on point 366 (MainManager.UseItem) finish
    // the game once each one's talk is over; a wrong use starts point 362.
    public class EntranceHallTests : HostTest
    {
        static void Use(string tid, string iid)
        {
            // UseItem takes the point's object, so a point carrying the iid is built for each use.
            var point = new GameObject("point" + iid).AddComponent<InteractPoint>();
            point.iid = iid;
            MainManager.instance().UseItem(tid, iid, point.gameObject);
            // Three ticks let the talk open. Then two clicks: the first completes the text, the
            // second closes it.
            Engine.Tick(3);
            var talk = Canvas_Main.instance().TalkingBoard.gameObject;   // read the talk through
            HostInput.Click(talk); HostInput.Click(talk);
            Engine.Tick(3);
        }

        [Fact]
        public void UsingTheThreeItems_FinishesTheGame()
        {
            FirstScene.FirstPersonWithTools("77", "78", "97");
            Engine.Load<XuanGuanManager>(m => m.gameObject.AddComponent<FirstPersonScene>().sgid = ConstPara.smallGame.xuanGuan);
            Engine.Tick();

            Use("97", "363");   // not here
            // The wrong use records point 362.
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("362"));
            Use("77", "363");
            Use("78", "363");
            // Two of the three uses are not enough to finish.
            Assert.DoesNotContain(((int)ConstPara.smallGame.xuanGuan).ToString(), DataManager.Instance.player.finishedSmallGame);
            Use("97", "366");

            Assert.Contains(((int)ConstPara.smallGame.xuanGuan).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.True(DataManager.Instance.player.finishedInteractPoint.ContainsKey("372"));   // FinishGame starts point 372
            Assert.Empty(Engine.Exceptions);
        }
    }
}
