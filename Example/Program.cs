// The console start: loads the title and plays the game from standard input, a line a frame (see
// README): button names tapped in that frame, Name=value to hold an axis, a number N for N frames
// with no taps, show to print the screen. Each change of the game state is printed after its frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
    private static string _state = "";

    private static void Frame(params string[] taps)
    {
        Engine.Frame(taps);
        GameStateController controller = SingletonBehaviour<GameStateController>.Instance;
        string state = controller == null ? "" : controller.GameState.ToString();
        if (state != _state)
        {
            Console.WriteLine("== state: " + state);
            _state = state;
        }
    }

    public static void Main()
    {
        Levels.Register();
        Engine.Load(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            int frames;
            if (line == "show")
            {
                Console.Write(Engine.Screen());
            }
            else if (int.TryParse(line, out frames))
            {
                for (int i = 0; i < frames; i++)
                {
                    Frame();
                }
            }
            else
            {
                List<string> taps = new List<string>();
                foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] axis = word.Split('=');
                    if (axis.Length == 2)
                    {
                        Input.SetAxis(axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        taps.Add(word);
                    }
                }
                Frame(taps.ToArray());
            }
        }
        Console.Write(Engine.Screen());
    }
}
