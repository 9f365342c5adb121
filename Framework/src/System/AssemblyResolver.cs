/*
 * Exposes the current application domain's base directory, read afresh on each access.
 */
namespace System {
    public static class AssemblyResolver {
        public static string BaseDirectory { get { return (AppDomain.CurrentDomain.BaseDirectory); } }
    }
}
