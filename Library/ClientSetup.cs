using System;

namespace NezBomber.Library
{
    //Tells a joining player its own number and how many players the game has
    [Serializable]
    public class ClientSetup
    {
        public int clientNumber;
        public int maxNumOfClients;

        public ClientSetup(int clientNumber, int maxNumOfClients)
        {
            this.clientNumber = clientNumber;
            this.maxNumOfClients = maxNumOfClients;
        }
    }
}
