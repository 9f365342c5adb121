/*
 * Kinds of entry in the macro tree; only Macro entries receive learned gestures.
 */
namespace Components.UI.Macros {
    public enum ElementType {
        None,
        SystemFolder,
        SessionFolder,
        Folder,
        Macro,
        Search
    }
}
