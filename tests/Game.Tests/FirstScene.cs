// Test helper for the tests that boot the game: the first scene's managers as Program.Boot loads them with a new
// game's save, the explored scene's player and tools in the backpack.

namespace Game.Tests
{
    static class FirstScene
    {
        /// <summary>The first scene's managers (Program.Boot) and a new game's save under the given name.</summary>
        public static void BootWithNewSave(string saveName)
        {
            // InitGameData runs before LoadPlayerData, so the save is read into freshly set-up
            // game data.
            Program.Boot(new string[0]);
            DataManager.Instance.InitGameData();
            DataManager.Instance.LoadPlayerData(saveName, true);
        }

        /// <summary>The explored scene's player, instantiated and inactive, as a first-person scene holds it.</summary>
        public static void AddInactivePlayer()
        {
            // This needs MainManager.instance(), so BootWithNewSave must run first.
            MainManager.instance().Player = UnityEngine.Object.Instantiate(MainManager.instance().PlayerPrefab);
            MainManager.instance().Player.SetActive(false);
        }

        /// <summary>A first-person mini-game's start: a new save, the inactive player, the in-game UI (the backpack bar)
        /// and the tools in the bag.</summary>
        public static void FirstPersonWithTools(params string[] toolIds)
        {
            // The order matters: the boot loads the managers that the player, the scene type and
            // the UI update all reach through.
            BootWithNewSave("x");
            AddInactivePlayer();
            DataManager.Instance.save.sceneType = ConstPara.GameMode.firstPerson;
            Canvas_Main.instance().GameUIUpdate(false);
            GiveTools(toolIds);
        }

        /// <summary>The left button pressed and released over a world point.</summary>
        public static void Click(UnityEngine.Vector3 world)
        {
            // Camera.main is null unless a camera is tagged MainCamera, and this line then throws.
            var p = UnityEngine.Camera.main.WorldToScreenPoint(world);
            StandIn.HostInput.Mouse(p.x, p.y);
            // The press and the release each get their own frame, so the game sees a down and then
            // an up.
            StandIn.HostInput.MouseButton(0, true); StandIn.Engine.Tick();
            StandIn.HostInput.MouseButton(0, false); StandIn.Engine.Tick();
        }

        /// <summary>The tools gained and in the backpack, as picked up.</summary>
        public static void GiveTools(params string[] toolIds)
        {
            // Each id goes into both lists, gained and held, as a pickup does.
            foreach (var t in toolIds) { DataManager.Instance.player.gainedTools.Add(t); DataManager.Instance.player.hasTools.Add(t); }
        }
    }
}
