// The host's start: `dotnet run --project stubs/Host -- [--data DIR] [--camera DIR] [--video FILE]
// [--position LAT,LON] [--callback plain|xml|file]`, then one command per line (README).
using System;

namespace Evvatra.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            using (var session = new HostSession(line => Console.WriteLine(line)))
            {
                Console.Write(session.Start(HostOptions.Parse(args)));
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    var screen = session.Execute(line);
                    if (screen == null)
                        break;
                    Console.Write(screen);
                }
            }
            return 0;
        }
    }
}
