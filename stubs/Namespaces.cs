// Stands in for outside assets the game only imports (a `using` and nothing used from it):
// Master Audio (DarkTonic.MasterAudio) and the Zios framework. A namespace needs a type to exist.
namespace DarkTonic.MasterAudio
{
    internal static class Placeholder
    {
    }
}

namespace Zios
{
    internal static class Placeholder
    {
    }
}
