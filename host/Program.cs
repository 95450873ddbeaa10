using System;
using UnityEngine;

// The player: registers the scenes, loads Loading, then runs the commands typed on standard input.
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.RegisterAll();
        Player.LoadScene("Loading");
        Player.Frame();
        string line;
        while ((line = Console.ReadLine()) != null) Commands.Run(line);
    }
}
