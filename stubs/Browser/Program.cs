// Stands in for the device's web browser: the client "opens" a URL by starting this program,
// which only reports the URL it was given.

using System;

namespace Browser
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "(no url)";
            Console.WriteLine("browser: opening " + url);
            return 0;
        }
    }
}
