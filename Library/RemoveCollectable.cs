using System;

namespace NezBomber.Library
{
    //A collectable picked up by a player on the tile (x, y)
    [Serializable]
    public class RemoveCollectable
    {
        public int clientNumber;
        public int x;
        public int y;
    }
}
