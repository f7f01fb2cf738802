using System;

namespace NezBomber.Library
{
    [Serializable]
    public class StartLocations
    {
        //The map's width and height in tiles
        public const int mapSize = 13;

        //The start tile of each player number, the four corners: locations[player, 0] is x, locations[player, 1] is y
        public int[,] locations =
        {
            { 0, 0 },
            { mapSize - 1, 0 },
            { 0, mapSize - 1 },
            { mapSize - 1, mapSize - 1 }
        };
    }
}
