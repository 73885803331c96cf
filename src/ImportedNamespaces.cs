// Board.8.cs and Board.10.cs import these namespaces and use nothing from them.
namespace Jalrania
{
}

namespace TileTypes
{
}
