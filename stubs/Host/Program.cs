// Stand-in for the Unity player's executable: starts a scene, then reads one command a line from standard input.
using System;

namespace MadDay.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            GameHost host = new GameHost();
            host.Start(args.Length > 0 ? args[0] : "StartUp");
            string line;
            while (!host.Stopped && (line = Console.ReadLine()) != null)
                host.Execute(line);
            host.Stop();
            return 0;
        }
    }
}
