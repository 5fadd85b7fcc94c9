using System.IO;
using Spine.Unity;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C8 Danger: the boss shows up in Scene_1_1 (one in seven; the dice fixed), searches, sees the player, runs him
    // down and kills him: the kill animation plays, then the end animation whose end shows the game-over buttons;
    // Restart reloads the save written when the boss showed up.
    public class DangerTests : HostTest
    {
        static GameObject OverAnim(Transform owner, string name)
        {
            var anim = (GameObject)Engine.Placeholder(owner, name, typeof(GameObject));
            var end = anim.GetComponent<OverEndManager>();
            anim.GetComponent<SkeletonGraphic>().startingAnimation = "kill";
            anim.SetActive(false);
            end.playerOver = ConstPara.PlayerOver.boss;
            return anim;
        }

        [Fact]
        public void BossRunsThePlayerDown_GameOver_ThenRestart()
        {
            var mm = ExploringTests.NewGameIn(1, m =>
            {
                m.PlayerPrefab.tag = "Player";       // the player prefab on the Player layer; the boss prefab's trigger
                m.PlayerPrefab.layer = LayerMask.NameToLayer("Player") & 31;
                m.PlayerPrefab.GetComponent<BoxCollider2D>().size = new Vector2(1, 6);
                var boss = m.BossPrefab.GetComponent<BossManager>();
                boss.collider = m.BossPrefab.AddComponent<PolygonCollider2D>();
                boss.collider.isTrigger = true;
                var gm = GameOverManager.instance();
                gm.overAnims = new[] { OverAnim(gm.transform, "boss_0"), OverAnim(gm.transform, "chiyinKillEnd") };
            }, "Scene_1_1");
            var gameOver = GameOverManager.instance();
            var save = DataManager.Instance.save;
            Assert.True(mm.Boss.activeSelf);
            Assert.True(save.isShowBoss);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerData.json")));

            for (int i = 0; i < 1000 && !gameOver.overAnims[0].activeSelf; i++) Engine.Tick();
            Assert.True(gameOver.overAnims[0].activeSelf);
            Assert.True(BossManager.instance().isPlayerDeath);
            Assert.True(save.isKilledByCY);
            Assert.False(PlayerManager.Instance.isPlayerCanBeControler);

            Engine.Tick(60);
            Assert.False(gameOver.overAnims[0].activeSelf);
            Assert.True(gameOver.overAnims[1].activeSelf);
            gameOver.overAnims[1].GetComponent<OverEndManager>().OverEnd();     // the end animation's last frame event
            Assert.True(gameOver.Buttons.activeSelf);
            Assert.False(gameOver.Buttons.transform.Find("ADBut").gameObject.activeSelf);
            Assert.Null(DataManager.Instance.save);

            HostInput.Click(gameOver.restartBut.gameObject);
            Engine.Tick(10);
            Assert.False(gameOver.Buttons.activeSelf);
            Assert.True(DataManager.Instance.save.isShowBoss);
            Assert.Equal("Scene_1_1(Clone)", MainManager.instance().Scene.name);
            Assert.True(MainManager.instance().Boss.activeSelf);
            Assert.False(BossManager.instance().isPlayerDeath);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
