/*
 * Runs the game as a text console. It starts the game, prints the result of "show", and then
 * executes one trimmed command per line. It skips blank lines and stops on "quit", at the end of
 * input, or when a quit is requested.
 */
using System;

namespace Player
{
    /// <summary>Reads one command a line from standard input and prints what the screen shows.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Game.Start();
            Console.WriteLine(Game.Execute("show"));
            string line;
            // Prompt always returns true; it sits in the condition only to print "> " before each
            // read.
            while (!UnityEngine.Application.QuitRequested && Prompt() && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                Console.WriteLine(Game.Execute(line));
            }
            UnityEngine.Application.Quit();
            return 0;
        }

        private static bool Prompt()
        {
            Console.Write("> ");
            Console.Out.Flush();
            return true;
        }
    }
}
