// A plain stand-in for Vintage Story's modding API (VintagestoryAPI.dll) and its server, which cannot be had here:
// only what The Critter Pack calls and what a host needs to start and use it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Vintagestory.API.Common;
using Vintagestory.API.Common.Entities;
using Vintagestory.API.MathTools;

namespace Vintagestory.API.MathTools
{
    public record Vec3d(double X, double Y, double Z);

    public record BlockPos(int X, int Y, int Z)
    {
        public override string ToString() => $"{X}, {Y}, {Z}";
    }
}

namespace Vintagestory.API.Common.Entities
{
    public enum EnumDespawnReason { Death }

    public class EntityPos
    {
        public Vec3d XYZ;
        public BlockPos AsBlockPos => new((int)Math.Floor(XYZ.X), (int)Math.Floor(XYZ.Y), (int)Math.Floor(XYZ.Z));
    }
}

namespace Vintagestory.API.Common
{
    public enum EnumAppSide { Server, Client }
    public enum EnumInteractMode { Interact, Attack }
    public enum EnumBlockAccessFlags { Use }

    public interface ICoreAPI
    {
        World World { get; }
        T LoadModConfig<T>(string filename);
        void StoreModConfig<T>(T data, string filename);
        void RegisterEntity(string className, Type entity);
    }

    public abstract class ModSystem
    {
        public virtual void StartPre(ICoreAPI api) { }
        public virtual void Start(ICoreAPI api) { }
        public virtual void Dispose() { }
    }

    public class TreeAttribute : Dictionary<string, object>
    {
        public void SetBool(string key, bool value) => this[key] = value;
        public string GetString(string key, string defaultValue) => TryGetValue(key, out object value) ? (string)value : defaultValue;
    }

    public class Logger : List<string>
    {
        /// <summary>
        /// Here Audit only formats the message with string.Format and keeps it in this list for the
        /// host to read, whereas the game's logger writes audit entries to the server's audit log.
        /// </summary>
        public void Audit(string format, params object[] args) => Add(string.Format(format, args));
    }

    public class LandClaims : List<(string OwnerUID, BlockPos Start, BlockPos End)>
    {
        public bool TryAccess(IPlayer player, BlockPos pos, EnumBlockAccessFlags flags) => !Exists(claim => claim.OwnerUID != player.PlayerUID
            && claim.Start.X <= pos.X && pos.X <= claim.End.X && claim.Start.Y <= pos.Y && pos.Y <= claim.End.Y && claim.Start.Z <= pos.Z && pos.Z <= claim.End.Z);
    }

    public class World
    {
        public EnumAppSide Side;
        public TreeAttribute Config = new();
        public LandClaims Claims = new();
        public Logger Logger = new();
        public HashSet<string> ItemCodes = new();
        public List<(ItemStack Stack, Vec3d Position)> Dropped = new();

        public Item GetItem(AssetLocation code) => ItemCodes.Contains(code.ToString()) ? new Item { Code = code } : null;
        /// <summary>
        /// No entity is spawned and the velocity is ignored: the stack and position are only
        /// recorded, whereas the game spawns a moving item entity in the world.
        /// </summary>
        public void SpawnItemEntity(ItemStack itemstack, Vec3d position, Vec3d velocity) => Dropped.Add((itemstack, position));
    }

    public class AssetLocation(string code)
    {
        public override string ToString() => code;
    }

    public class Item
    {
        public AssetLocation Code;
    }

    public class ItemStack(Item item, int stackSize)
    {
        public Item Collectible = item;
        public int StackSize = stackSize;
    }

    public class ItemSlot { }
    public class DamageSource { }

    public class EntityControls
    {
        public bool ShiftKey;
    }

    public class EntityAgent
    {
        public ICoreAPI Api;
        public World World;
        public EntityPos Pos;
        /// <summary>
        /// ServerPos is the very same object as Pos here, while game entities keep separate Pos and
        /// ServerPos.
        /// </summary>
        public EntityPos ServerPos => Pos;
        public bool Alive = true;
        public TreeAttribute WatchedAttributes = new();
        public EntityControls Controls = new();

        public virtual string GetName() => GetType().Name;
        public virtual void OnInteract(EntityAgent byEntity, ItemSlot slot, Vec3d hitPosition, EnumInteractMode mode) { }
        public virtual bool TryGiveItemStack(ItemStack itemstack) => false;
        /// <summary>
        /// Die only clears Alive and ignores the reason and damage source, whereas a death in the
        /// game also runs the entity's death handling and despawn.
        /// </summary>
        public void Die(EnumDespawnReason reason, DamageSource damageSourceForDeath) => Alive = false;
    }

    public interface IPlayer
    {
        string PlayerUID { get; }
    }

    public class EntityPlayer : EntityAgent, IPlayer
    {
        public string PlayerUID { get; set; }
        public string PlayerName;
        public int Slots = 36;
        public List<ItemStack> Inventory = new();
        public IPlayer Player => this;

        public override string GetName() => PlayerName;

        public override bool TryGiveItemStack(ItemStack itemstack)
        {
            bool free = Inventory.Count < Slots;
            if (free) Inventory.Add(itemstack);
            return free;
        }
    }
}

namespace Vintagestory.API.Server
{
    // The game's server as a mod meets it.
    public class ServerCoreAPI(string dataPath) : ICoreAPI
    {
        private List<ModSystem> mods = new();
        public Dictionary<string, Type> EntityClasses = new();
        public World World { get; } = new();

        public string ModConfigPath(string filename) => Path.Combine(dataPath, "ModConfig", filename);

        public T LoadModConfig<T>(string filename) =>
            File.Exists(ModConfigPath(filename)) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(ModConfigPath(filename))) : default;

        public void StoreModConfig<T>(T data, string filename)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ModConfigPath(filename)));
            File.WriteAllText(ModConfigPath(filename), JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        public void RegisterEntity(string className, Type entity) => EntityClasses[className] = entity;

        public void StartMod(string modAssemblyPath)
        {
            string assets = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(modAssemblyPath)), "assets");
            foreach (string itemtypes in Directory.GetDirectories(assets, "itemtypes", SearchOption.AllDirectories))
            {
                string domain = Path.GetFileName(Path.GetDirectoryName(itemtypes));
                foreach (string file in Directory.GetFiles(itemtypes, "*.json"))
                {
                    JObject itemtype = JObject.Parse(File.ReadAllText(file));
                    IEnumerable<string> codes = new[] { (string)itemtype["code"] };
                    foreach (JToken group in itemtype["variantgroups"] ?? new JArray())
                        codes = codes.SelectMany(code => group["states"].Select(state => code + "-" + state)).ToList();
                    World.ItemCodes.UnionWith(codes.Select(code => domain + ":" + code));
                }
            }
            mods = Assembly.LoadFrom(modAssemblyPath).GetTypes().Where(type => type.IsSubclassOf(typeof(ModSystem)) && !type.IsAbstract)
                .Select(type => (ModSystem)Activator.CreateInstance(type)).ToList();
            mods.ForEach(mod => mod.StartPre(this));
            mods.ForEach(mod => mod.Start(this));
        }

        public void Shutdown() => mods.ForEach(mod => mod.Dispose());

        public EntityAgent CreateEntity(string className, Vec3d position) => Spawn((EntityAgent)Activator.CreateInstance(EntityClasses[className]), position);

        public T Spawn<T>(T entity, Vec3d position) where T : EntityAgent
        {
            entity.Api = this;
            entity.World = World;
            entity.Pos = new EntityPos { XYZ = position };
            return entity;
        }
    }
}
