using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Vintagestory.API.Server;
using Xunit;

namespace TheCrittersPackCore.Tests
{
    public class ModTests
    {
        private readonly ServerCoreAPI server = new(Directory.CreateTempSubdirectory().FullName);
        private string ConfigFile => server.ModConfigPath("TheCritterPackConfig.json");

        private void StartMod() => server.StartMod(Path.Combine(AppContext.BaseDirectory, "TheCritterPack.dll"));

        private void WriteConfig(string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            File.WriteAllText(ConfigFile, text);
        }

        private void AssertDefaultsWritten()
        {
            Assert.Equal(false, server.World.Config["CrittersNotASnackEnabled"]);
            Assert.Equal(15, server.World.Config.Count(flag => flag.Key.EndsWith("Enabled") && flag.Value.Equals(true)));
            JObject file = JObject.Parse(File.ReadAllText(ConfigFile));
            Assert.Equal(16, file.Count);
            Assert.True((bool)file["Owl"]);
        }

        [Fact]
        public void MissingConfigIsWrittenWithDefaults()
        {
            StartMod();
            AssertDefaultsWritten();
        }

        [Fact]
        public void EditedConfigIsKeptAndCompleted()
        {
            WriteConfig("{ \"Yak\": false, \"CrittersNotASnack\": true }");
            StartMod();
            Assert.Equal(false, server.World.Config["YakEnabled"]);
            Assert.Equal(true, server.World.Config["CrittersNotASnackEnabled"]);
            Assert.Equal(true, server.World.Config["OwlEnabled"]);
            JObject file = JObject.Parse(File.ReadAllText(ConfigFile));
            Assert.Equal(16, file.Count);
            Assert.False((bool)file["Yak"]);
        }

        [Fact]
        public void InvalidConfigIsReplacedByDefaults()
        {
            WriteConfig("{ \"Yak\": fals");
            StartMod();
            AssertDefaultsWritten();
        }
    }
}
