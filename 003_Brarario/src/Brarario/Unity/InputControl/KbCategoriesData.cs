using Brarario.Collections;
using Brarario.Collections.ImmutableCollections;
using Brarario.Localization;

namespace Brarario.Unity.InputControl {
    public static class KbCategoriesData {
        public static readonly Dict<KbCategory, LocStrFormatted> Translations = new Dict<KbCategory, LocStrFormatted> {
            { KbCategory.General, Tr.KbCategory__General },
            { KbCategory.Game, Tr.KbCategory__Game },
            { KbCategory.MapEditor, Tr.KbCategory__MapEditor },
        };

        /// <summary>
        /// Shortcuts of these categories are never active together (the game and the map editor),
        /// so they may share keys.
        /// </summary>
        public static readonly ImmutableArray<KbCategory> MutuallyExclusiveCategories =
            ImmutableArray.Create(KbCategory.Game, KbCategory.MapEditor);
    }
}
