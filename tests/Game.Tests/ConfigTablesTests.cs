using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using StandIn;
using Xunit;

namespace Game.Tests
{
    // C20 Config tables: ConfigerManager reads a binary table once (protobuf-net, from the data folder CFG names) and
    // hands the same table back after; a table with no file comes back null with the loader's error.
    public class ConfigTablesTests : HostTest
    {
        // A caller's table, as the game's table classes derive from ExcelBase.
        [ProtoContract]
        public class MonsterTable : ExcelBase
        {
            [ProtoMember(1)] public List<string> Names = new List<string>();
            public Dictionary<string, int> Index;

            public override void Init()
            {
                Index = new Dictionary<string, int>();
                for (int i = 0; i < Names.Count; i++) Index[Names[i]] = i;
            }
        }

        [Fact]
        public void MonsterTable_LoadsOnce_AndAMissingTableIsNull()
        {
            // Points the data folder at the persistent folder, so the file written here is the one
            // the loader reads.
            HostSettings.DataPath = HostSettings.PersistentDataPath;
            // The CFG path begins with "Assets", and that prefix is replaced by the data folder.
            string file = HostSettings.DataPath + CFG.TABLE_MONSTER.Substring("Assets".Length);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var stream = File.Create(file))
                Serializer.Serialize(stream, new MonsterTable { Names = { "鬼", "守卫" } });
            var configs = ConfigerManager.Instance;

            var table = configs.LoadData<MonsterTable>(CFG.TABLE_MONSTER);
            Assert.Equal(1, table.Index["守卫"]);
            Assert.Same(table, configs.FindData<MonsterTable>(CFG.TABLE_MONSTER));
            // A second load hands back the same instance and logs the repeat-load message.
            Assert.Same(table, configs.LoadData<MonsterTable>(CFG.TABLE_MONSTER));
            Assert.Contains(Engine.Log, l => l.Contains("重复加载相同配置文件" + CFG.TABLE_MONSTER));

            // No file was written for this table, so it comes back null and the loader's error is
            // logged.
            Assert.Null(configs.FindData<MonsterTable>(CFG.TABLE_BUFF));
            Assert.Contains(Engine.Log, l => l.Contains("cant load binary file: " + CFG.TABLE_BUFF));
            Assert.Null(configs.FindData<MonsterTable>(""));
        }
    }
}
