using StandIn;
using Xunit;

namespace Game.Tests
{
    // C20 Config tables: ConfigerManager reads a binary table once (protobuf-net, from the data folder CFG names) and
    // hands the same table back after; a table with no file comes back null with the loader's error.
    public class ConfigTablesTests : HostTest
    {
        [Fact]
        public void MonsterTable_LoadsOnce_AndAMissingTableIsNull()
        {
            var configs = ConfigerManager.Instance;

            var table = configs.FindData<ExcelBase>(CFG.TABLE_MONSTER);
            Assert.NotNull(table);
            Assert.Same(table, configs.FindData<ExcelBase>(CFG.TABLE_MONSTER));
            Assert.Same(table, configs.LoadData<ExcelBase>(CFG.TABLE_MONSTER));
            Assert.Contains(Engine.Log, l => l.Contains("重复加载相同配置文件" + CFG.TABLE_MONSTER));

            Assert.Null(configs.FindData<ExcelBase>(CFG.TABLE_BUFF));
            Assert.Contains(Engine.Log, l => l.Contains("cant load binary file: " + CFG.TABLE_BUFF));
            Assert.Null(configs.FindData<ExcelBase>(""));
        }
    }
}
