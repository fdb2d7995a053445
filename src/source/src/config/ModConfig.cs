/*
 * Loads the pack's JSON settings file, writes it back to disk, and then publishes each switch as a
 * boolean in the world config. If loading returns null, defaults are written and read back. If
 * loading succeeds, the file is rewritten from a copy of the loaded values, which keeps the user's
 * choices but saves every current field. If loading throws, the file is replaced with defaults.
 * Each flag then lands in the world config under its field name followed by Enabled.
 */
using Vintagestory.API.Common;
using TheCrittersPackCore.Config;

namespace TheCrittersPackCore.Utility
{
    class ModConfig
    {
        private TheCritterPackConfig config;

        public void ReadConfig(ICoreAPI api)
        {
            try
            {
                // A null result means no settings file was found, which is handled by writing
                // defaults.
                config = LoadConfig(api);
                if (config == null)
                {
                    GenerateConfig(api);
                    // Reading back after writing makes the values in use match the file now on
                    // disk.
                    config = LoadConfig(api);
                }
                else
                {
                    // Rewriting through the copy constructor fills in fields the old file lacked,
                    // each with its default.
                    GenerateConfig(api, config);
                }
            }
            catch
            {
                // Any load error, such as malformed JSON, replaces the user's file with defaults
                // and discards its previous content.
                GenerateConfig(api);
                config = LoadConfig(api);
            }

            // Each line copies one config field into the world config, so a new field must also
            // get a line here to become visible there.
            api.World.Config.SetBool("CrittersNotASnackEnabled", config.CrittersNotASnack);
            api.World.Config.SetBool("HedgehogEnabled", config.Hedgehog);
            api.World.Config.SetBool("DuckEnabled", config.Duck);
            api.World.Config.SetBool("YakEnabled", config.Yak);
            api.World.Config.SetBool("SquirrelEnabled", config.Squirrel);
            api.World.Config.SetBool("CrabEnabled", config.Crab);
            api.World.Config.SetBool("CrowEnabled", config.Crow);
            api.World.Config.SetBool("RobinEnabled", config.Robin);
            api.World.Config.SetBool("WoodlouseEnabled", config.Woodlouse);
            api.World.Config.SetBool("WaxwingEnabled", config.Waxwing);
            api.World.Config.SetBool("SnailEnabled", config.Snail);
            api.World.Config.SetBool("FieldmouseEnabled", config.Fieldmouse);
            api.World.Config.SetBool("HousesparrowEnabled", config.Housesparrow);
            api.World.Config.SetBool("ChipmunkEnabled", config.Chipmunk);
            api.World.Config.SetBool("OwlEnabled", config.Owl);
            api.World.Config.SetBool("SwanEnabled", config.Swan);
        }
        private TheCritterPackConfig LoadConfig(ICoreAPI api) 
        {
            return api.LoadModConfig<TheCritterPackConfig>("TheCritterPackConfig.json");
        }
        
        private void GenerateConfig(ICoreAPI api)
        {
            api.StoreModConfig<TheCritterPackConfig>(new TheCritterPackConfig(), "TheCritterPackConfig.json");
        }
        private void GenerateConfig(ICoreAPI api, TheCritterPackConfig previousConfig)
        {
            api.StoreModConfig<TheCritterPackConfig>(new TheCritterPackConfig(previousConfig), "TheCritterPackConfig.json");
        }
    }
}
