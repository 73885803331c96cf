// Board.FillAndObstacles.cs and Board.Flights.cs import these namespaces and use nothing from them.
namespace Jalrania
{
}

namespace TileTypes
{
}
