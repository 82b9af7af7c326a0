/*
 * Holds one mod's entry for the load/save menu, built either from a loaded-mod record with a
 * separately supplied type or from an available-mod record. All fields are fixed at construction
 * except the selection flag.
 */
using System;
using Brarario.Core.Mods;
using Brarario.Core.SaveGame;

namespace Brarario.Unity.InputControl.GameMenu.LoadSave
{
    internal class LoadedModStatus
    {
        public readonly string Name;
        public readonly int Version;
        public readonly Type ModType;
        public readonly bool IsAvailable;
        /// <summary>
        /// The only writable field, so a selection can change after construction.
        /// </summary>
        public bool IsSelected;

        public LoadedModStatus(LoadedModInfo info, Type modType, bool isAvailable, bool isSelected)
        {
            Name = info.Name;
            Version = info.Version;
            ModType = modType;
            IsAvailable = isAvailable;
            IsSelected = isSelected;
        }

        public LoadedModStatus(AvailableModData info, bool isAvailable, bool isSelected)
        {
            Name = info.Name;
            // This constructor takes no version from its input, so it is set to 0.
            Version = 0;
            ModType = info.ModType;
            IsAvailable = isAvailable;
            IsSelected = isSelected;
        }
    }
}
