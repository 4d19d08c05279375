// The start: loads the main menu and runs one typed command a line from standard input, until the end
// of input or Quit.
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            Game.Start();
            string line;
            while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
                Game.Run(line);
        }
    }
}
