// The player's start: `dotnet run --project stubs/Player [--api URL --pay URL] [--data DIR] [--script FILE]`.
using System;
using System.IO;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string api = null, pay = null, data = ".player", script = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--api": api = args[i + 1]; break;
                    case "--pay": pay = args[i + 1]; break;
                    case "--data": data = args[i + 1]; break;
                    case "--script": script = args[i + 1]; break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            TextReader input = script == null ? Console.In : new StreamReader(script);
            using var host = new Host(data, api, pay, Console.Out);
            if (host.Server != null) Console.WriteLine("(back end stand-in at " + host.Server.ApiUrl.Replace("rs/", "") + ")");
            PrintLog(host);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                if (script != null) Console.WriteLine("> " + line);
                bool more;
                try { more = host.Run(line); }
                catch (ArgumentException e) { Console.WriteLine("error: " + e.Message); more = true; }
                PrintLog(host);
                if (!more) break;
            }
            return 0;
        }

        static void PrintLog(Host host)
        {
            foreach (string l in host.NewLog()) Console.WriteLine("log: " + l);
        }
    }
}
