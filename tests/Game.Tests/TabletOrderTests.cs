/*
 * Builds one shelf place for each gid in ConstPara.lwOrderAnser_gid, all carrying point 373, then
 * uses tablets on them. After the first six answer pairs, the game is still unfinished. Tool 105
 * on place 17 finishes it, puts point 374 on talk$0, and shows text 1814 on place 14's tablet
 * label.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M21 Tablet order: the seven tablets are used on the shelf places; the game ends when each lies on its own place.
    public class TabletOrderTests : MiniGameTest
    {
        [Fact]
        public void TabletsSetOnTheirPlaces_FinishTheGame()
        {
            LoadScene("DownDesk");
            Engine.Load<BackPackManager>();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            var places = new Dictionary<string, GameObject>();
            LoadOnScene<PaiWeiOrderManager>(ConstPara.smallGame.paiWeiOrder, m =>
            {
                foreach (var gid in ConstPara.lwOrderAnser_gid)
                {
                    // places.Count is read before the new place is added, so x runs -6, -4.5, -3,
                    // and so on, 1.5 units apart.
                    var place = Piece("Grid" + gid, m.girdRoot, places.Count * 1.5f - 6, 0, typeof(BoxCollider2D), typeof(InteractPoint), typeof(PaiWeiGrid));
                    place.GetComponent<PaiWeiGrid>().gid = gid;
                    place.GetComponent<InteractPoint>().iid = "373";
                    place.tag = "InteractPoint";
                    places[gid] = place;
                }
            });
            Engine.Tick();

            // Only the first six answer pairs are used here, so the game must not count as
            // finished yet.
            for (int i = 0; i < 6; i++)
                MainManager.instance().UseItem(ConstPara.lwOrderAnser_tid[i], "373", places[ConstPara.lwOrderAnser_gid[i]]);
            Engine.Tick();
            Assert.False(Finished(ConstPara.smallGame.paiWeiOrder));

            // Tool 105 on place 17 is the last tablet, and it completes the set.
            MainManager.instance().UseItem("105", "373", places["17"]);
            Engine.Tick();

            Assert.True(Finished(ConstPara.smallGame.paiWeiOrder));
            Assert.Equal("talk$0", MainManager.instance().interactPoints["374"].currentCmd);
            Assert.Equal(DataManager.Instance.languageModles["1814"].getContent(DataManager.Instance.language),
                places["14"].transform.Find("paiWeiPrefab(Clone)/paiWeiHud/Text").GetComponent<Text>().text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
