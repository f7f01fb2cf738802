using System;

namespace NezBomber.Library
{
    //Its arrival tells a player that the game begins
    [Serializable]
    public class StartGame
    {
    }
}
