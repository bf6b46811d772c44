// The program's start: builds the first scene as the engine would load it, runs the frame loop, and reads commands
// on stdin that stand for the screen and the finger:
//   show                 the active panels and popups, their labels' text and buttons
//   click <name>         a click on the named object (a path "Parent/Child" narrows it; "Name#2": the second)
//   type <name> <text>   types into the input on (or under) the named object and submits it
//   wait <frames>        lets that many frames pass before the next command
//   press <button> [axis|up]  the named button of the engine's input settings (Jab, Hook, Uppercut, Evade, Block,
//                        Clinch, MegaPunch) down for the next frame, its axis at the value given (above 0 the right
//                        side, else the left); "up" releases it instead. press Escape: the back key, down for a frame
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
                case "press":
                    if (parts.Length < 2 || !Press(parts[1], parts.Length > 2 ? parts[2] : null))
                        Console.WriteLine("press <button> [axis|up], or press Escape");
                    return 1;
                case "wait":
                    int frames;
                    return parts.Length > 1 && int.TryParse(parts[1], out frames) ? frames : 30;
                case "quit":
                    EngineLoop.quitRequested = true;
                    break;
                default:
                    Console.WriteLine("commands: show, click <name>, type <name> <text>, press <button> [axis|up], wait <frames>, quit");
                    break;
            }
            return 0;
        }

        /// <summary>presses a key (a KeyCode name) or a named button, as a keyboard does, for the next frame</summary>
        static bool Press(string name, string arg)
        {
            KeyCode key;
            if (arg == null && Enum.TryParse(name, false, out key) && Enum.IsDefined(typeof(KeyCode), key) && !char.IsDigit(name[0]))
            {
                Input.PressKey(key);
                return true;
            }
            float axis = 0f;
            bool up = arg == "up";
            if (arg != null && !up && !float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out axis))
                return false;
            Input.Press(name, axis, up);
            return true;
        }
    }
}
