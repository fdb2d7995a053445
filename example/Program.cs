// The start: plays the game's part for the mod, through the stand-in server of stubs/.
using System;
using System.IO;
using Vintagestory.API.Common;
using Vintagestory.API.MathTools;
using Vintagestory.API.Server;

// args[0] is the data folder. Config files go to its ModConfig subfolder, and starting without an
// argument throws IndexOutOfRangeException.
ServerCoreAPI server = new(args[0]);
// This must come before CreateEntity, because the mod registers the snail entity classes while it
// starts, and CreateEntity looks them up by name in EntityClasses.
server.StartMod(Path.Combine(AppContext.BaseDirectory, "TheCritterPack.dll"));
Console.WriteLine("Config file: " + Path.GetFullPath(server.ModConfigPath("TheCritterPackConfig.json")));
foreach (var (flag, value) in server.World.Config) Console.WriteLine($"  {flag} = {value}");

EntityPlayer player = server.Spawn(new EntityPlayer { PlayerUID = "uid-1", PlayerName = "Tyron", Controls = { ShiftKey = true } }, new Vec3d(0, 0, 0));
// Position 10.5, 4, 7.5 floors to block 10, 4, 7 in the audit lines printed below.
foreach (string className in new[] { "EntitySnailPickup", "EntitySnailPickupBig" })
    server.CreateEntity(className, new Vec3d(10.5, 4, 7.5)).OnInteract(player, null, null, EnumInteractMode.Interact);

foreach (ItemStack stack in player.Inventory) Console.WriteLine($"Tyron holds {stack.StackSize}x{stack.Collectible.Code}");
foreach (var (stack, position) in server.World.Dropped) Console.WriteLine($"Dropped {stack.StackSize}x{stack.Collectible.Code} at {position}");
foreach (string line in server.World.Logger) Console.WriteLine("[Audit] " + line);
server.Shutdown();
