/*
 * Serves one connected player on its own thread. It sends the shared start locations, bricks and a
 * setup record, waits until the static start flag is raised, and then sends a start message. After
 * that it reads serialized objects from the socket, adds each bomb, position or collectable
 * removal to the server's matching shared list under a lock, and hands it to the server's
 * broadcast, which relays it to the other players. Every outgoing write goes through Send, which
 * locks on the stream because other handlers' threads also write to it.
 */
using NezBomber.Library;
using System;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;

namespace NezBomber.Server
{
    class ClientHandler
    {
        private TcpClient myClient;
        private NetworkStream stream;

        /// <summary>
        /// The formatter is shared with the server, so deserialization here resolves types through
        /// the server's LibraryBinder.
        /// </summary>
        private BinaryFormatter bfmt = NezBomberServer.bfmt;

        private int maxNumOfClients = NezBomberServer.maxNumOfClients;
        private int _clientNumber;
        public int myClientNumber
        {
            get { return _clientNumber; }
            set { _clientNumber = value; }
        }

        /// <summary>
        /// The accept loop sets this on the main thread, and every handler spins on it. Volatile
        /// makes that write visible to the spinning threads, so their wait loops can end.
        /// </summary>
        public static volatile bool startGame;

        public ClientHandler(TcpClient client, int clientNumber)
        {
            myClient = client;
            myClientNumber = clientNumber;
            stream = myClient.GetStream();
        }

        public void Send(object response)
        {
            // Send runs on this thread and also on other handlers' threads through
            // BroadCastMessage. The lock keeps two serialized objects from interleaving on the
            // same stream.
            lock (stream)
            {
                //A player that has left misses the message
                try
                {
                    bfmt.Serialize(stream, response);
                }
                catch { }
            }
        }

        public void Run()
        {
            //Sends startLocations for drawing and bricks for drawing
            Send(NezBomberServer.startLocations);
            Send(NezBomberServer.bricks);

            Send(new ClientSetup(myClientNumber, maxNumOfClients));

            Console.WriteLine("Player number send : " + myClientNumber);

            // This spins without sleeping until the server has accepted its full player count.
            while (!startGame) { }

            //Starts the game for the client
            Send(new StartGame());
            
            bool end = false;
            while (!end)
            {
                //Readable with no data once the player has left
                if (stream.DataAvailable || myClient.Client.Poll(0, SelectMode.SelectRead))
                {
                    try
                    {
                        // Deserialize blocks until a whole object has been read. Any exception,
                        // such as the one from a closed connection, sets end, which leaves the
                        // loop and closes the client.
                        object obj = bfmt.Deserialize(stream);

                        if(obj is Bomb)
                        {
                            Bomb bomb = obj as Bomb;

                            // BroadCastMessage removes the item again right after relaying it, so
                            // the list only holds items while they are being relayed.
                            lock (NezBomberServer.bombList) NezBomberServer.bombList.Add(bomb);

                            Console.WriteLine("Recieved a new bomb");
                            NezBomberServer.BroadCastMessage(bomb);
                        }
                        if (obj is PlayerPosition)
                        {
                            PlayerPosition position = obj as PlayerPosition;

                            lock (NezBomberServer.playerPositionList) NezBomberServer.playerPositionList.Add(position);

                            Console.WriteLine("Recieved a new Player Position");
                            NezBomberServer.BroadCastMessage(position);
                        }
                        if(obj is RemoveCollectable)
                        {
                            RemoveCollectable remove = obj as RemoveCollectable;

                            lock (NezBomberServer.collectableList) NezBomberServer.collectableList.Add(remove);

                            Console.WriteLine("Recieved a remove collectable");
                            NezBomberServer.BroadCastMessage(remove);
                        }
                    }
                    catch { end = true; }
                }
            }

            // The socket is closed only after the read loop has ended.
            myClient.Close();

        }

    }
}
