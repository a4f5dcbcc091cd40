using System;
using System.IO;

namespace NorreriaService
{
    /// <summary>
    /// dotnet run --project stubs/NorreriaService -- --port N [--state file.json]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            int port = 0;
            string stateFile = Path.Combine(AppContext.BaseDirectory, "state.sample.json");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--state") stateFile = args[i + 1];
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: NorreriaService --port N [--state file.json]");
                return 2;
            }

            var service = ServiceStandIn.Start(port, File.ReadAllText(stateFile));
            Console.WriteLine("Norreria service stand-in listening on 127.0.0.1:" + service.Port);
            service.WaitForStop();
            return 0;
        }
    }
}
