/*
 * Runs the game server. It asks for a player count, listens on TCP port 2048, and gives each
 * accepted connection a sequential client number and a ClientHandler on a background thread. Once
 * the accepted count reaches the requested count, it raises ClientHandler.startGame, which
 * releases the waiting handlers into play, and any later connection is closed at once.
 * BroadCastMessage is called from handler threads: it relays a bomb, position or collectable
 * removal to every player whose number differs from the sender's, then removes the item from its
 * shared list. Static fields hold the state that all handlers share.
 */
using NezBomber.Library;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace NezBomber.Server
{
    class NezBomberServer
    {
        /// <summary>
        /// Only QuitServer clears this. Both the outer accept loop and the inner wait loop check
        /// it.
        /// </summary>
        private static bool listening = true;

        /// <summary>
        /// This is read from the console before the listener starts, so each ClientHandler copies
        /// the final value when it is constructed.
        /// </summary>
        public static int maxNumOfClients;

        public static DrawBricks bricks = new DrawBricks();

        public static StartLocations startLocations = new StartLocations();

        public static List<Bomb> bombList = new List<Bomb>();

        public static List<RemoveCollectable> collectableList = new List<RemoveCollectable>();

        public static List<PlayerPosition> playerPositionList = new List<PlayerPosition>();

        /// <summary>
        /// This is the next number to hand out and also the count of accepted players, so numbers
        /// run from 0 to maxNumOfClients - 1.
        /// </summary>
        public static int clientNumber = 0;

        public static BinaryFormatter bfmt = new BinaryFormatter { Binder = new LibraryBinder() };

        //This is a list containing all the players
        public static List<ClientHandler> players = new List<ClientHandler>();

        public static void QuitServer()
        {
            listening = false;
        }

        /// <summary>
        /// Example: a bomb with clientNumber 1 and players numbered 0, 1 and 2 is sent to players 0
        /// and 2 only, never back to its sender.
        /// </summary>
        public static void BroadCastMessage(object response)
        {
            if(response is Bomb)
            {
                Bomb bomb = response as Bomb;

                foreach (ClientHandler player in players)
                {
                    if (bomb.clientNumber != player.myClientNumber)
                    {
                        player.Send(bomb);
                    }
                }

                // Each item is removed only after it has gone to every other player.
                lock (bombList) bombList.Remove(bomb);
            }

            if(response is PlayerPosition)
            {
                PlayerPosition position = response as PlayerPosition;

                foreach (ClientHandler player in players)
                {
                    if (position.clientNumber != player.myClientNumber)
                    {
                        player.Send(position);
                    }
                }

                lock (playerPositionList) playerPositionList.Remove(position);
            }

            if (response is RemoveCollectable)
            {
                RemoveCollectable remove = response as RemoveCollectable;

                foreach (ClientHandler player in players)
                {
                    if (remove.clientNumber != player.myClientNumber)
                    {
                        player.Send(remove);
                    }
                }

                lock (collectableList) collectableList.Remove(remove);
            }
        }

        static void Main(string[] args)
        {
            //Make a TcpListener
            TcpListener listener = new TcpListener(IPAddress.Any, 2048);
            Console.WriteLine("Number of players?");
            // Example: entering 3 lets three connections in, and the game starts once the third
            // one is accepted.
            maxNumOfClients = Convert.ToInt32(Console.ReadLine());
            //Start the tcplistener
            listener.Start();

            Console.WriteLine("Waiting for players to connect");

            while (listening)
            {
                //Wait while theres no clients to accept
                while (!listener.Pending() && listening)
                {
                    // Pending is polled every 100 ms instead of blocking in AcceptTcpClient, so a
                    // call to QuitServer can end the wait.
                    Thread.Sleep(100);
                }
                //if server is listening, it means server not closed
                if (listening)
                {
                    //accept a connection request
                    TcpClient client = listener.AcceptTcpClient();

                    //Checks if players exceeds maxNumOfClients
                    if (clientNumber != maxNumOfClients)
                    {
                        // This branch runs while fewer than maxNumOfClients players have been
                        // accepted. Once the count is reached, any further client goes to the else
                        // branch and is closed.
                        Console.WriteLine("Client {0} has connected to server", client.Client.RemoteEndPoint);

                        ClientHandler handler = new ClientHandler(client, clientNumber);
                        players.Add(handler);
                        //start a thread to handle one client
                        Thread clientThread = new Thread(new ThreadStart(handler.Run));
                        // Background threads do not keep the process alive after Main returns.
                        clientThread.IsBackground = true;
                        clientThread.Start();

                        Console.WriteLine("Player Number : {0}", clientNumber);
                        // Example: with maxNumOfClients 3, accepting player 0 prints 2.
                        Console.WriteLine("Players to connect : {0}", (maxNumOfClients - clientNumber - 1));
                        Console.WriteLine();

                        clientNumber++;
                    }
                    else
                    {
                        client.Close();
                    }

                    // This is checked after every accept, so the flag is raised as soon as the
                    // last allowed player has connected.
                    if (clientNumber == maxNumOfClients)
                    {
                        ClientHandler.startGame = true;
                    }
                }
            }

            listener.Stop();

            // Waits for a key press before the process exits.
            Console.ReadKey();
        }
    }
}
