// Stand-in for the forecast server's JSON API (not the real server), written for local runs and tests.
// Usage: FentetraApi.exe [port]   (no port or 0 picks a free port)

using System;
using System.Globalization;
using System.IO;
using System.Threading;

namespace FentetraApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
            if (port == 0)
            {
                port = ApiServer.FindFreePort();
            }

            string dataFile = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "data.json");
            var server = new ApiServer(dataFile, port);
            server.Start();

            Console.WriteLine("FentetraApi listening on http://127.0.0.1:{0}/", server.Port);
            Console.Out.Flush();

            // Runs until the process is killed.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
