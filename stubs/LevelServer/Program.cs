// Stand-in for the level-update server's process: dotnet run --project stubs/LevelServer -- PORT FILE
using System;
using System.Threading;

if (args.Length != 2 || !int.TryParse(args[0], out int port))
{
    Console.Error.WriteLine("usage: LevelServer PORT FILE");
    return 1;
}
new LevelServer(port, args[1]).Start();
Console.WriteLine("Level server: http://*:" + port + "/api/bubble.json serves " + args[1]);
Thread.Sleep(Timeout.Infinite);
return 0;
