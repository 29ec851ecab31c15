using System;
using UnityEngine;

namespace Start
{
    /// <summary>
    /// The start: registers the two scenes, opens the main menu as the built game does and runs the
    /// player's commands from standard input until its end or Application.Quit.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Scenes.Setup();
            Engine.LoadSceneNow(0);
            Commands commands = new Commands(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                if (!commands.Run(line)) Console.WriteLine($"not a command: {line.Trim()} (help lists them)");
        }
    }
}
