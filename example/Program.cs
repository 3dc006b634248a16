// The start program: builds and loads scene 0, then takes commands from standard input, one a line,
// until end of input or "quit", printing the screen after each (see Game).
using System;
using System.Text;
using UnityEngine;

namespace GakeNekoStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = Encoding.UTF8;
            // The stand-ins' lines are shown with each screen instead of as they come.
            Engine.Echo = false;

            var game = new Game();
            Console.WriteLine(game.Screen());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;

                Console.WriteLine();
                Console.WriteLine("$ " + line);
                try
                {
                    Console.WriteLine(game.Do(line));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e);
                }
            }
            return 0;
        }
    }
}
