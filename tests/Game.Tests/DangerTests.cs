using System.IO;
using System.Threading.Tasks;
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
        /// <summary>
        /// A hidden game-over animation of the boss kind, starting on "kill"; the game-over manager
        /// shows it.
        /// </summary>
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
                // NameToLayer gives -1 for an unknown name, and -1 & 31 is 31, so the layer always
                // stays within 0 to 31.
                m.PlayerPrefab.layer = LayerMask.NameToLayer("Player") & 31;
                m.PlayerPrefab.GetComponent<BoxCollider2D>().size = new Vector2(1, 6);
                var boss = m.BossPrefab.GetComponent<BossManager>();
                boss.collider = m.BossPrefab.AddComponent<PolygonCollider2D>();
                boss.collider.isTrigger = true;
                var gm = GameOverManager.instance();
                // Index 0 is the kill animation and index 1 the end animation; the test checks
                // they show in that order.
                gm.overAnims = new[] { OverAnim(gm.transform, "boss_0"), OverAnim(gm.transform, "chiyinKillEnd") };
            }, "Scene_1_1");
            var gameOver = GameOverManager.instance();
            var save = DataManager.Instance.save;
            Assert.True(mm.Boss.activeSelf);
            Assert.True(save.isShowBoss);
            // The save written when the boss showed up, which Restart reloads.
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "PlayerData.json")));

            // Bounded, so a boss that never reaches the player fails the test instead of ticking
            // forever.
            for (int i = 0; i < 1000 && !gameOver.overAnims[0].activeSelf; i++) Engine.Tick();
            Assert.True(gameOver.overAnims[0].activeSelf);
            Assert.True(BossManager.instance().isPlayerDeath);
            Assert.True(save.isKilledByCY);
            Assert.False(PlayerManager.Instance.isPlayerCanBeControler);

            // The kill animation hands over to the end animation within these ticks.
            Engine.Tick(60);
            Assert.False(gameOver.overAnims[0].activeSelf);
            Assert.True(gameOver.overAnims[1].activeSelf);
            gameOver.overAnims[1].GetComponent<OverEndManager>().OverEnd();     // the end animation's last frame event
            Assert.True(gameOver.Buttons.activeSelf);
            Assert.False(gameOver.Buttons.transform.Find("ADBut").gameObject.activeSelf);
            // The save stays cleared after the game ends, until Restart loads it again.
            Assert.Null(DataManager.Instance.save);

            HostInput.Click(gameOver.restartBut.gameObject);
            Engine.Tick(10);
            Assert.False(gameOver.Buttons.activeSelf);
            Assert.True(DataManager.Instance.save.isShowBoss);
            // Unity names an instantiated copy with a "(Clone)" suffix.
            Assert.Equal("Scene_1_1(Clone)", MainManager.instance().Scene.name);
            Assert.True(MainManager.instance().Boss.activeSelf);
            Assert.False(BossManager.instance().isPlayerDeath);
            Assert.Empty(Engine.Exceptions);
        }
        // The boss's patrol in a map narrower than his least patrol step (also with the player hidden in a refuge
        // beside him): he still picks a spot and walks to it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task BossPatrolInANarrowMap_StillPicksATarget(bool playerInRefugeBesideHim)
        {
            ExploringTests.NewGameIn(1, null, "Scene_1_1");
            var boss = BossManager.instance();
            var player = PlayerManager.Instance;
            // Confines at 0 and 30, each 6 wide, with the boss at 15 in the middle.
            player.LeftConfine.position = new Vector3(0, 0, 0);
            player.RightConfine.position = new Vector3(30, 0, 0);
            player.LeftConfine.GetComponent<BoxCollider2D>().size = new Vector2(6, 1);
            player.RightConfine.GetComponent<BoxCollider2D>().size = new Vector2(6, 1);
            boss.transform.position = new Vector3(15, 0, 0);
            // The refuge is at 15, the boss's own x.
            if (playerInRefugeBesideHim) boss.setPlayerInOutRefuge(true, 15f);

            // Run off the test thread with a 5 second limit, so a patrol that never picks a spot
            // fails instead of hanging.
            var patrol = Task.Run(() => Engine.Tick(250));      // idle for 2 to 4 seconds, then patrols
            // WhenAny returns the patrol task only if it finished within the limit.
            Assert.Same(patrol, await Task.WhenAny(patrol, Task.Delay(5000)));
            Assert.NotEqual(15f, boss.transform.position.x);     // on his way
            Assert.Empty(Engine.Exceptions);
        }
        // The ghost-flash QTE (the soul lamp out): catching three signs ends it and lights the scene again; a flash
        // run out with a sign missed kills (the foreword ending).
        [Fact]
        public void GhostFlash_ThreeSignsCaughtSurvives_AMissedOneKills()
        {
            var mm = ExploringTests.NewGameIn(2, m =>
            {
                var hud = new GameObject("HUD").transform;
                hud.SetParent(m.Scenes[0].transform);
                new GameObject("EntryButton").transform.SetParent(hud);
                var gm = GameOverManager.instance();
                gm.overAnims = new[] { (GameObject)Engine.Placeholder(gm.transform, "foreword_0", typeof(GameObject)) };
                gm.overAnims[0].SetActive(false);
                TutorialsManager.instance().Hand.GetComponent<Animator>();     // the tip's hand and dot prefabs animate
                TutorialsManager.instance().Dot.GetComponent<Animator>();
            }, "Scene_1_1");
            var qte = Engine.Load<GhostFlashManager>(g => g.signSprites = new[] { (Sprite)Engine.Placeholder(null, "sign0", typeof(Sprite)) });
            var flash = qte.flash.GetComponent<GhostFlash>();      // the flash animation's events: ghost, sign, end
            Engine.Tick();
            var entry = mm.Scene.transform.Find("HUD/EntryButton").gameObject;
            // Hidden here; the end of the QTE must show it again.
            entry.SetActive(false);

            qte.FlashStart(5);
            for (int caught = 0; caught < 3; caught++)
            {
                // Waits up to 300 ticks for the next flash to show.
                for (int i = 0; i < 300 && !qte.flash.activeSelf; i++) Engine.Tick();
                Assert.True(qte.flash.activeSelf);
                Assert.False(Canvas_Main.instance().IconBar.activeSelf);
                flash.GhostStart();
                flash.SignStart();
                HostInput.Click(qte.sign);
                Engine.Tick(60);
                // The third catch ends the QTE, so no sign-end event follows it.
                if (caught < 2) flash.GhostToSignEnd();
            }
            Assert.False(qte.flash.activeSelf);
            Assert.True(entry.activeSelf);
            Assert.True(Canvas_Main.instance().IconBar.activeSelf);
            Assert.False(GameOverManager.instance().overAnims[0].activeSelf);

            qte.FlashStart(1);
            // The sign is never clicked before its end event, so it counts as missed.
            flash.GhostStart();
            flash.SignStart();
            Engine.Tick(30);
            flash.GhostToSignEnd();
            Assert.True(GameOverManager.instance().overAnims[0].activeSelf);
            Assert.False(qte.flash.activeSelf);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
