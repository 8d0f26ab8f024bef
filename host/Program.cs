using System;
using System.IO;
using UnityEngine.StandIn;

namespace Host
{
    /// <summary>
    /// Starts the app as the phone would: the backend stand-in, then the Login scene, then frames.
    /// Reads one command a line from standard input; see README.md.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string data = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "colouring-book");
            if (Environment.GetEnvironmentVariable("APP_LOG") == "1") Engine.Log = Console.Error;
            Session session = Session.Start(data);
            string line;
            while (!session.Quit && (line = Console.ReadLine()) != null)
            {
                Console.Write(session.Do(line));
                Console.Out.Flush();
            }
            return 0;
        }
    }
}
