/*
 * The groups a shortcut belongs to; KbCategoriesData gives each one a title.
 */
namespace Brarario.Unity.InputControl {
    public enum KbCategory {
        General,
        Game,
        MapEditor,
    }
}
