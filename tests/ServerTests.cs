/*
 * Runs the built server as a child process and plays it over TCP as two players, checking what
 * each side receives. StartTwoPlayerGame launches the server and answers its prompt with 2. It has
 * Join connect each player and read StartLocations, DrawBricks and ClientSetup in that order, then
 * checks that both players get StartGame. The server process is kept in a field so that Dispose,
 * which xUnit calls after each test, can kill it and free port 2048 for the next test.
 */
using NezBomber.Library;
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace NezBomber.Tests
{
    //Plays through the built server's port 2048; the tests of a class run one at a time
    public class ServerTests : IDisposable
    {
        private BinaryFormatter bfmt = new BinaryFormatter();
        private Process server;

        public void Dispose()
        {
            server?.Kill();
        }

        //Reads the server's output up to a line that holds the text, for at most 10 s
        private void WaitForOutput(string text)
        {
            // Each ReadLine consumes the line it reads, so a later call only sees output after the
            // line that matched. If 10000 ms pass first, Wait returns false and the assert fails
            // with the text as its message, while the reading task goes on.
            Assert.True(Task.Run(() => { while (!server.StandardOutput.ReadLine().Contains(text)) { } }).Wait(10000), text);
        }

        private object Read(TcpClient client)
        {
            // Blocks until a whole object has arrived. The ReceiveTimeout set in Join makes a wait
            // of more than 5 s throw instead of hanging.
            return bfmt.Deserialize(client.GetStream());
        }

        private TcpClient Join(int clientNumber, out DrawBricks bricks)
        {
            TcpClient client = new TcpClient("localhost", 2048) { ReceiveTimeout = 5000 };
            Assert.IsType<StartLocations>(Read(client));
            bricks = Assert.IsType<DrawBricks>(Read(client));
            ClientSetup setup = Assert.IsType<ClientSetup>(Read(client));
            Assert.Equal(clientNumber, setup.clientNumber);
            Assert.Equal(2, setup.maxNumOfClients);
            return client;
        }

        //Starts a 2-player server; the second player joins a while after the first, and both get StartGame
        private TcpClient[] StartTwoPlayerGame(out DrawBricks bricks0, out DrawBricks bricks1)
        {
            server = Process.Start(new ProcessStartInfo("dotnet", "NezBomber.Server.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
            // The number of players, which every ClientSetup must echo back as maxNumOfClients.
            server.StandardInput.WriteLine(2);
            WaitForOutput("Waiting for players to connect");

            TcpClient[] players = { Join(0, out bricks0), null };
            Thread.Sleep(1500);
            players[1] = Join(1, out bricks1);
            // StartGame comes only once the second player has joined, and then to both players.
            Assert.IsType<StartGame>(Read(players[0]));
            Assert.IsType<StartGame>(Read(players[1]));
            return players;
        }

        [Fact]
        public void PlayersJoinAndTheGameStarts()
        {
            StartTwoPlayerGame(out DrawBricks bricks0, out DrawBricks bricks1);
            // Each DrawBricks lays its bricks at random, so equal arrays show that both players
            // were sent the same layout.
            Assert.Equal(bricks0.bricks, bricks1.bricks);
            WaitForOutput("Players to connect : 0");
        }

        [Fact]
        public void MessagesReachTheOtherPlayerOnly()
        {
            TcpClient[] players = StartTwoPlayerGame(out _, out _);
            bfmt.Serialize(players[0].GetStream(), new Bomb { clientNumber = 0, x = 3, y = 4 });
            bfmt.Serialize(players[0].GetStream(), new PlayerPosition { clientNumber = 0, x = 1.5f, y = 2.25f });
            bfmt.Serialize(players[0].GetStream(), new RemoveCollectable { clientNumber = 0, x = 5, y = 6 });

            Bomb bomb = Assert.IsType<Bomb>(Read(players[1]));
            Assert.Equal((0, 3, 4), (bomb.clientNumber, bomb.x, bomb.y));
            PlayerPosition position = Assert.IsType<PlayerPosition>(Read(players[1]));
            Assert.Equal((0, 1.5f, 2.25f), (position.clientNumber, position.x, position.y));
            RemoveCollectable remove = Assert.IsType<RemoveCollectable>(Read(players[1]));
            Assert.Equal((0, 5, 6), (remove.clientNumber, remove.x, remove.y));

            //Player 1 leaves: the server lets it go; player 0 plays on and gets nothing back
            players[1].Client.Shutdown(SocketShutdown.Send);
            // Receive returns 0 bytes once the other end has closed the connection, so this shows
            // the server shut player 1's socket after player 1 closed its sending side.
            Assert.Equal(0, players[1].Client.Receive(new byte[1]));
            bfmt.Serialize(players[0].GetStream(), new Bomb());
            // Waits up to 1,000,000 µs, one second. SelectRead would be true for waiting data or
            // for a closed connection, so false means player 0 is still connected and nothing was
            // sent back to it.
            Assert.False(players[0].Client.Poll(1000000, SelectMode.SelectRead));
        }

        [Fact]
        public void AConnectionBeyondTheNumberOfPlayersIsNotTakenIn()
        {
            StartTwoPlayerGame(out _, out _);
            TcpClient third = new TcpClient("localhost", 2048);
            Thread.Sleep(1000);
            // The TCP connect itself may succeed. The check is that not a single byte,
            // StartLocations included, reached the third client within a second.
            Assert.False(third.GetStream().DataAvailable);
        }
    }
}
