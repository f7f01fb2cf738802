using System;

namespace NezBomber.Library
{
    //The breakable bricks of the map, laid out at random
    [Serializable]
    public class DrawBricks
    {
        //bricks[x, y] is true where a brick stands
        public bool[,] bricks = new bool[StartLocations.mapSize, StartLocations.mapSize];

        public DrawBricks()
        {
            Random random = new Random();
            int[,] start = new StartLocations().locations;
            for (int x = 0; x < StartLocations.mapSize; x++)
            {
                for (int y = 0; y < StartLocations.mapSize; y++)
                {
                    //Each start location and the tiles beside it stay free
                    bool free = false;
                    for (int i = 0; i < start.GetLength(0); i++)
                    {
                        free |= Math.Abs(start[i, 0] - x) + Math.Abs(start[i, 1] - y) <= 1;
                    }
                    bricks[x, y] = !free && random.Next(2) == 0;
                }
            }
        }
    }
}
