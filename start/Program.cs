// The program's start: builds the first scene as the engine would load it, runs the frame loop, and reads commands
// on stdin that stand for the screen and the finger:
//   show                 the active panels and popups, their labels' text and buttons
//   click <name>         a click on the named object (a path "Parent/Child" narrows it)
//   type <name> <text>   types into the input on (or under) the named object and submits it
//   wait <frames>        lets that many frames pass before the next command
//   quit
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Champion.Start
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.Add("quit");
            });
            reader.IsBackground = true;
            reader.Start();

            FirstScene.Build();
            int waitFrames = 0;
            while (!EngineLoop.quitRequested)
            {
                EngineLoop.Step();
                Thread.Sleep(10);
                if (waitFrames > 0)
                {
                    waitFrames--;
                    continue;
                }
                string command;
                if (!lines.TryTake(out command))
                    continue;
                waitFrames = Run(command.Trim());
            }
            return 0;
        }

        /// <summary>Runs one command; answers the frames to wait before the next.</summary>
        static int Run(string command)
        {
            string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
                return 0;
            Console.WriteLine("> " + command);
            switch (parts[0])
            {
                case "show":
                    Screen.Show(Console.Out);
                    break;
                case "click":
                    if (parts.Length < 2 || !Screen.Click(command.Substring(6).Trim()))
                        Console.WriteLine("no such object on screen");
                    return 1;
                case "type":
                    if (parts.Length < 3 || !Screen.Type(parts[1], parts[2]))
                        Console.WriteLine("no such input on screen");
                    return 1;
                case "wait":
                    int frames;
                    return parts.Length > 1 && int.TryParse(parts[1], out frames) ? frames : 30;
                case "quit":
                    EngineLoop.quitRequested = true;
                    break;
                default:
                    Console.WriteLine("commands: show, click <name>, type <name> <text>, wait <frames>, quit");
                    break;
            }
            return 0;
        }
    }
}
