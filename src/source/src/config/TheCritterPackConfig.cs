/*
 * Holds the pack's switches as public fields, which are the values saved to and loaded from the
 * JSON settings file.
 */
namespace TheCrittersPackCore.Config
{
    class TheCritterPackConfig
    {
        /// <summary>
        /// Off by default, while every critter switch below defaults to on. These defaults are what
        /// a freshly generated file contains.
        /// </summary>
        public bool CrittersNotASnack = false;

        public bool Hedgehog = true;
        public bool Yak = true;
        public bool Duck = true;
        public bool Squirrel = true;
        public bool Woodlouse = true;
        public bool Crow = true;
        public bool Crab = true;
        public bool Robin = true;
        public bool Waxwing = true;
        public bool Snail = true;
        public bool Fieldmouse = true;
        public bool Housesparrow = true;
        public bool Chipmunk = true;
        public bool Owl = true;
        public bool Swan = true;

        /// <summary>
        /// The parameterless constructor keeps the field defaults; it is the one used when
        /// generating a new file.
        /// </summary>
        public TheCritterPackConfig() { }
        /// <summary>
        /// Copies each field one by one. A field left out here would be reset to its default each
        /// time the loaded file is rewritten.
        /// </summary>
        public TheCritterPackConfig(TheCritterPackConfig previousConfig)
        {
            CrittersNotASnack = previousConfig.CrittersNotASnack;

            Hedgehog = previousConfig.Hedgehog;
            Yak = previousConfig.Yak;
            Duck = previousConfig.Duck;
            Squirrel = previousConfig.Squirrel;
            Woodlouse = previousConfig.Woodlouse;
            Crow = previousConfig.Crow;
            Crab = previousConfig.Crab;
            Robin = previousConfig.Robin;
            Waxwing = previousConfig.Waxwing;
            Snail = previousConfig.Snail;
            Fieldmouse = previousConfig.Fieldmouse;
            Housesparrow = previousConfig.Housesparrow;
            Chipmunk = previousConfig.Chipmunk;
            Owl = previousConfig.Owl;
            Swan = previousConfig.Swan;
        }
    }
}
