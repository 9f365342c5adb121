// Stand-in for FC3lib.SubApplicationWrapper (the engine's lifetime control of a module run by the
// launcher). Here the module's lifetime is its own process's: holding the wrapper does nothing more.
namespace FC3lib
{
    public class SubApplicationWrapper
    {
    }
}
