// Stand-in for the level-update server's process: dotnet run --project stubs/LevelServer -- PORT FILE
using System;
using System.Threading;

new LevelServer(int.Parse(args[0]), args[1]).Start();
Console.WriteLine("Level server: http://*:" + args[0] + "/api/bubble.json serves " + args[1]);
Thread.Sleep(Timeout.Infinite);
