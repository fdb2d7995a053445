/*
 * These tests check the mod by loading its assembly into ServerCoreAPI and inspecting the World it
 * touched. xUnit builds a new ModTests for each test, so every test gets its own empty data
 * folder, and there is no config file unless WriteConfig puts one there before StartMod. The
 * config tests read both World.Config and the rewritten JSON file. The pickup tests go through
 * SneakingPlayer, create a snail by class name and call OnInteract. They then look at the
 * inventory, Alive, the audit Logger and the Dropped list.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.MathTools;
using Vintagestory.API.Server;
using Xunit;

namespace TheCrittersPackCore.Tests
{
    public class ModTests
    {
        /// <summary>
        /// Directory.CreateTempSubdirectory makes a fresh, uniquely named folder for each instance,
        /// and the folder is not deleted afterwards.
        /// </summary>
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
            // World flags carry an Enabled suffix over the file keys, so Yak becomes YakEnabled.
            // The defaults switch on 15 flags and leave CrittersNotASnackEnabled off, and the file
            // holds 16 keys.
            Assert.Equal(false, server.World.Config["CrittersNotASnackEnabled"]);
            Assert.Equal(15, server.World.Config.Count(flag => flag.Value.Equals(true)));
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
            // Only two keys are given here. The mod must keep their values and fill in the rest,
            // so the file grows to 16 keys.
            WriteConfig("{ \"Yak\": false, \"CrittersNotASnack\": true }");
            StartMod();
            Assert.Equal(false, server.World.Config["YakEnabled"]);
            Assert.Equal(true, server.World.Config["CrittersNotASnackEnabled"]);
            JObject file = JObject.Parse(File.ReadAllText(ConfigFile));
            Assert.Equal(16, file.Count);
            Assert.False((bool)file["Yak"]);
        }

        [Fact]
        public void InvalidConfigIsReplacedByDefaults()
        {
            // Truncated JSON makes JsonConvert throw inside LoadModConfig, so this test passes
            // only if the mod handles that error and falls back to the defaults.
            WriteConfig("{ \"Yak\": fals");
            StartMod();
            AssertDefaultsWritten();
        }

        private EntityPlayer SneakingPlayer()
        {
            StartMod();
            return server.Spawn(new EntityPlayer { PlayerUID = "uid-1", PlayerName = "Tyron", Controls = { ShiftKey = true } }, new Vec3d(0, 0, 0));
        }

        /// <summary>
        /// Each code is the domain folder, a colon, then the itemtype code joined to each variant
        /// state by hyphens, as StartMod builds them.
        /// </summary>
        [Theory]
        [InlineData("EntitySnailPickup", "thecritterpack:snail-snail-default")]
        [InlineData("EntitySnailPickupBig", "thecritterpack:snail-snail-helix")]
        public void SneakingPlayerPicksUpSnail(string className, string itemCode)
        {
            EntityPlayer player = SneakingPlayer();
            EntityAgent snail = server.CreateEntity(className, new Vec3d(1.5, 2, -3.5));
            snail.OnInteract(player, null, null, EnumInteractMode.Interact);
            Assert.Equal(itemCode, player.Inventory.Single().Collectible.Code.ToString());
            Assert.False(snail.Alive);
            // The snail stands at 1.5, 2, -3.5, and Math.Floor gives block 1, 2, -4, not the -3
            // that a plain int cast would give.
            Assert.Equal($"Tyron Took 1x{itemCode} at 1, 2, -4.", server.World.Logger.Single());
        }

        [Fact]
        public void FullInventoryDropsTheSnailWhereItWas()
        {
            EntityPlayer player = SneakingPlayer();
            // With no slots, TryGiveItemStack returns false because 0 < 0 fails. The snail must
            // then be dropped at its exact Vec3d, which is compared by record equality.
            player.Slots = 0;
            server.CreateEntity("EntitySnailPickup", new Vec3d(1.5, 2, 3.5)).OnInteract(player, null, null, EnumInteractMode.Interact);
            var (stack, position) = server.World.Dropped.Single();
            Assert.Equal("thecritterpack:snail-snail-default", stack.Collectible.Code.ToString());
            Assert.Equal(new Vec3d(1.5, 2, 3.5), position);
        }

        [Theory]
        [InlineData("not sneaking")]
        [InlineData("attack")]
        [InlineData("client side")]
        [InlineData("claimed by another")]
        [InlineData("owned by another")]
        [InlineData("dead")]
        public void NothingIsTaken(string situation)
        {
            EntityPlayer player = SneakingPlayer();
            EntityAgent snail = server.CreateEntity("EntitySnailPickup", new Vec3d(1, 2, 3));
            player.Controls.ShiftKey = situation != "not sneaking";
            if (situation == "client side") server.World.Side = EnumAppSide.Client;
            // A claim by uid-2 over blocks 0 to 9 on each axis covers the snail's block 1, 2, 3,
            // so TryAccess refuses uid-1.
            if (situation == "claimed by another") server.World.Claims.Add(("uid-2", new BlockPos(0, 0, 0), new BlockPos(9, 9, 9)));
            if (situation == "owned by another") snail.WatchedAttributes["ownerUid"] = "uid-2";
            if (situation == "dead") snail.Die(EnumDespawnReason.Death, null);
            snail.OnInteract(player, null, null, situation == "attack" ? EnumInteractMode.Attack : EnumInteractMode.Interact);
            Assert.Empty(player.Inventory);
            Assert.Empty(server.World.Logger);
            // Only the dead case has Alive cleared, by the Die call made before the interaction.
            Assert.Equal(situation != "dead", snail.Alive);
        }
    }
}
