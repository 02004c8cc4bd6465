// Stand-in for the runtime's load guard: what it would load is the obfuscator's hidden resource,
// which stays hidden, so it loads nothing.
namespace Bootstrap;

internal static class Initializer
{
    internal static void EnsureLoaded()
    {
    }
}
