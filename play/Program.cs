// The start: does the Unity player's part. Loads the scenes that Scenes.cs builds, then reads one
// command a line from standard input and runs one frame after each (wait runs its frames).
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scenes.Load();
        Player.Frame();
        string line;
        while (!Player.Quit && (line = Console.ReadLine()) != null)
            Run(line);
    }

    /// <summary>tap LABEL, key Escape, wait SECONDS, show or quit.</summary>
    public static void Run(string line)
    {
        var words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                if (!Player.Tap(arg))
                    Console.WriteLine($"nothing shows \"{arg}\" that can be tapped");
                break;
            case "key" when Enum.TryParse(arg, out KeyCode key):
                Player.Press(key);
                break;
            case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 1; i < Math.Round(seconds * 30) && !Player.Quit; i++)
                    Player.Frame();
                break;
            case "show":
                Console.Write(Player.Show());
                break;
            case "quit":
                Player.Quit = true;
                return;
            default:
                Console.WriteLine($"unknown command: {line}");
                break;
        }
        if (!Player.Quit)
            Player.Frame();
    }
}
