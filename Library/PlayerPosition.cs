using System;

namespace NezBomber.Library
{
    //Where a player is; a player moves between tiles
    [Serializable]
    public class PlayerPosition
    {
        public int clientNumber;
        public float x;
        public float y;
    }
}
