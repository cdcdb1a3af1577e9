// Stand-in of the meeting service (a server that can't be had here): the program that runs it
// on 127.0.0.1 at the port given as the first argument, with an optional minimum supported
// add-in version as the second (default 1.0.0.0).
using System;
using System.Threading;

namespace MeetingService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length == 0 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: MeetingService.exe PORT [MINIMUMVERSION]");
                return 1;
            }

            var host = new MeetingServiceHost(args.Length > 1 ? args[1] : MeetingServiceHost.DefaultMinimumVersion);
            host.Start(port);
            Console.WriteLine("Meeting service stand-in listening on " + host.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
