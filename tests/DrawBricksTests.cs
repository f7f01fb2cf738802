using NezBomber.Library;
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
            int free = 0;
            for (int i = 0; i < start.GetLength(0); i++)
            {
                int x = start[i, 0], y = start[i, 1];
                //The corner and its two neighbours inside the map
                int dx = x == 0 ? 1 : -1, dy = y == 0 ? 1 : -1;
                Assert.False(bricks[x, y]);
                Assert.False(bricks[x + dx, y]);
                Assert.False(bricks[x, y + dy]);
                free += 3;
            }

            int count = 0;
            foreach (bool brick in bricks)
            {
                count += brick ? 1 : 0;
            }
            //About half of the other tiles hold a brick
            int others = bricks.Length - free;
            Assert.InRange(count, others / 4, others * 3 / 4);
        }
    }
}
