using NezBomber.Library;
using System.Linq;
using Xunit;

namespace NezBomber.Tests
{
    public class DrawBricksTests
    {
        [Fact]
        public void StartLocationsAndTheTilesBesideThemStayFree()
        {
            bool[,] bricks = new DrawBricks().bricks;
            int[,] start = new StartLocations().locations;
            for (int i = 0; i < start.GetLength(0); i++)
            {
                //The corner and its two neighbours inside the map
                int x = start[i, 0], y = start[i, 1], dx = x == 0 ? 1 : -1, dy = y == 0 ? 1 : -1;
                Assert.False(bricks[x, y] || bricks[x + dx, y] || bricks[x, y + dy]);
            }
            //About half of the tiles hold a brick
            Assert.InRange(bricks.Cast<bool>().Count(brick => brick), bricks.Length / 4, bricks.Length * 3 / 4);
        }
    }
}
