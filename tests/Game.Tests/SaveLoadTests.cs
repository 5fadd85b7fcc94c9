/*
 * Round-trips player and save state through DataManager. The first test fills a new slot with
 * tools, per-point lists, a finished mini-game, chapter, scene, difficulty, currency, a scene
 * position and a watched ad. It writes the slot, tears the data down, reloads it and compares. The
 * second test serializes a list with a repeated id straight into a new PlayerModle. The third
 * boots a new game and restarts it before any autosave.
 */
using System.Collections.Generic;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // C2 Save and load: a save written and read back gives the same player and save state.
    public class SaveLoadTests : HostTest
    {
        [Fact]
        public void SavePlayerData_ThenLoadPlayerData_GivesBackTheSameState()
        {
            var dm = DataManager.Instance;
            dm.InitGameData();
            dm.LoadPlayerData("slot_c2", true);
            dm.player.gainedTools.AddRange(new[] { "1", "28", "135" });
            dm.player.hasTools.AddRange(new[] { "1", "28" });
            dm.player.usedToolFromIID.Add("28", new List<string> { "130", "131" });
            dm.player.finishedInteractPoint.Add("151", new List<string> { "0", "1" });
            dm.player.finishedSmallGame.Add(((int)ConstPara.smallGame.huarongRoad).ToString());
            dm.save.chacpter = "2";
            dm.save.sceneID = "2_27";
            dm.save.difficulty = ConstPara.difficultyMode.normal;
            dm.save.daoCurrency.setValue(135.5f);
            dm.save.allSceneLastPos.Add("1_1", new Vector3(1.5f, -2f, 0f));
            dm.save.watchedADs.Add(ConstPara.adAwardType.noteDetail, new List<string> { "UINote_1" });
            // These serialized strings are the reference: equal strings after the reload mean no
            // field was lost or reordered, beyond the few fields checked one by one below.
            string playerBefore = dm.player.savePlayerData().ToString(), saveBefore = dm.save.saveDatas().ToString();

            dm.SavePlayerData("slot_c2");
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "slot_c2.json")));
            // Tearing the data down between the write and the read makes the checks below depend
            // on the file, not on the models still in memory.
            dm.DesInitGameData();
            dm.LoadPlayerData("slot_c2", false);

            Assert.Equal("slot_c2", dm.LastLoadSaveName);
            Assert.Equal(new[] { "130", "131" }, dm.player.usedToolFromIID["28"]);
            Assert.Equal(135.5f, dm.save.daoCurrency.getValue());
            Assert.Equal(new Vector3(1.5f, -2f, 0f), dm.save.allSceneLastPos["1_1"]);
            Assert.Equal(playerBefore, dm.player.savePlayerData().ToString());
            Assert.Equal(saveBefore, dm.save.saveDatas().ToString());
        }

        // A point's used tools keep their order and repeats through a save and a load.
        [Fact]
        public void UsedToolsWithARepeatedId_SurviveASaveAndLoad()
        {
            var dm = DataManager.Instance;
            dm.InitGameData();
            dm.LoadPlayerData("slot_repeat", true);
            dm.player.usedToolFromIID.Add("28", new List<string> { "130", "131", "130" });

            // No file is involved here, so only savePlayerData and the PlayerModle constructor are
            // exercised.
            var loaded = new PlayerModle(dm.player.savePlayerData());

            Assert.Equal(new[] { "130", "131", "130" }, loaded.usedToolFromIID["28"]);
        }

        // A new game's last save name names a save that exists: restart (game over) before any autosave loads it.
        [Fact]
        public void NewGame_RestartBeforeAnyAutosave_LoadsTheRecordedSave()
        {
            FirstScene.BootWithNewSave("PlayerData");
            DataManager.Instance.DesInitGameData();
            MainManager.instance().ReStartGame();
            // Chapter "1" is where the freshly booted new game stands, so the restart must have
            // loaded the save that was recorded.
            Assert.Equal("1", DataManager.Instance.save.chacpter);
        }
    }
}
