/*
 * Reads the pack's settings in StartPre so the world config flags exist before Start runs. Start
 * then registers the two snail pickup entity classes under their class names.
 */
using Vintagestory.API.Common;
using TheCrittersPackCore.Config;

namespace TheCrittersPackCore.Utility
{
    class RegisterConfig : ModSystem
    {
        private ModConfig config = new ModConfig();

        public override void StartPre(ICoreAPI api) 
        {
            base.StartPre(api);
            config.ReadConfig(api);
        }

        public override void Start(ICoreAPI api) 
        {
            base.Start(api);

            api.RegisterEntity("EntitySnailPickup", typeof(EntitySnailPickup));
            api.RegisterEntity("EntitySnailPickupBig", typeof(EntitySnailPickupBig));
        }

        public override void Dispose() 
        {
            base.Dispose();
            // Dropping the reference lets the loader be collected after the mod unloads.
            config = null;
        }
    }
}
