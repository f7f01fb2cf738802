//A stand-in for the NezBomber game client, a separate program: it prints what the server sends and sends what is typed
using NezBomber.Library;
using System;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace NezBomber.Client
{
    class Program
    {
        private static BinaryFormatter bfmt = new BinaryFormatter();

        private static int clientNumber;

        private static void Receive(NetworkStream stream)
        {
            while (true)
            {
                switch (bfmt.Deserialize(stream))
                {
                    case StartLocations start:
                        Console.Write("Start locations:");
                        for (int i = 0; i < start.locations.GetLength(0); i++)
                        {
                            Console.Write(" {0},{1}", start.locations[i, 0], start.locations[i, 1]);
                        }
                        Console.WriteLine();
                        break;
                    case DrawBricks draw:
                        //One line a row, # for a brick
                        for (int y = 0; y < StartLocations.mapSize; y++)
                        {
                            for (int x = 0; x < StartLocations.mapSize; x++)
                            {
                                Console.Write(draw.bricks[x, y] ? '#' : '.');
                            }
                            Console.WriteLine();
                        }
                        break;
                    case ClientSetup setup:
                        clientNumber = setup.clientNumber;
                        Console.WriteLine("player {0} of {1}", setup.clientNumber, setup.maxNumOfClients);
                        break;
                    case StartGame:
                        Console.WriteLine("The game starts");
                        break;
                    case Bomb bomb:
                        Console.WriteLine("player {0} laid a bomb at {1} {2}", bomb.clientNumber, bomb.x, bomb.y);
                        break;
                    case PlayerPosition position:
                        Console.WriteLine("player {0} moved to {1} {2}", position.clientNumber, position.x, position.y);
                        break;
                    case RemoveCollectable remove:
                        Console.WriteLine("player {0} picked up the collectable at {1} {2}", remove.clientNumber, remove.x, remove.y);
                        break;
                }
            }
        }

        static void Main(string[] args)
        {
            TcpClient client = new TcpClient(args.Length > 0 ? args[0] : "localhost", 2048);
            NetworkStream stream = client.GetStream();
            Thread receiver = new Thread(() => Receive(stream));
            receiver.IsBackground = true;
            receiver.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                float x = 0, y = 0;
                bool valid = words.Length == 3 && float.TryParse(words[1], out x) && float.TryParse(words[2], out y);
                object message = !valid ? null : words[0] switch
                {
                    "bomb" => new Bomb { clientNumber = clientNumber, x = (int)x, y = (int)y },
                    "move" => new PlayerPosition { clientNumber = clientNumber, x = x, y = y },
                    "collect" => new RemoveCollectable { clientNumber = clientNumber, x = (int)x, y = (int)y },
                    _ => null
                };
                if (message == null)
                {
                    Console.WriteLine("Usage: bomb X Y | move X Y | collect X Y");
                }
                else
                {
                    bfmt.Serialize(stream, message);
                }
            }
        }
    }
}
