using System;

namespace NezBomber.Library
{
    //A bomb laid by a player on the tile (x, y)
    [Serializable]
    public class Bomb
    {
        public int clientNumber;
        public int x;
        public int y;
    }
}
