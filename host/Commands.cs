/*
 * Turns one host input line into a call on Player. Text after '#' is dropped, the first word picks
 * the command, and each case's guard checks the word count. A number that won't parse is reported
 * instead of thrown.
 */
using System;
using System.Globalization;
using UnityEngine;

// One host command line: tap, touch, click, scroll, wait, show; '#' comments.
public static class Commands
{
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Run(string line)
    {
        int hash = line.IndexOf('#');
        // Comments are cut before splitting, so a '#' inside a path also ends the line.
        if (hash >= 0) line = line.Substring(0, hash);
        line = line.Trim();
        var a = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return;
        // Example: "scroll Main Camera/Map 0.3" gives rest "Main Camera/Map 0.3" and
        // pathBeforeLast "Main Camera/Map".
        string rest = a.Length > 1 ? line.Substring(a[0].Length).Trim() : null; // paths may hold spaces ("Main Camera")
        string pathBeforeLast = a.Length > 2 ? rest.Substring(0, rest.Length - a[a.Length - 1].Length).Trim() : null;
        try
        {
            switch (a[0])
            {
                case "tap" when rest != null: Player.Tap(rest); Player.Frame(); return;
                case "touch" when a.Length == 3 || a.Length == 4:
                    Player.Touch(new Vector2(F(a[1]), F(a[2])), a.Length == 4 ? F(a[3]) : 0.2f); return;
                case "click" when a.Length == 3: Player.Click(new Vector2(F(a[1]), F(a[2]))); return;
                case "scroll" when a.Length >= 3:
                    if (!Player.Scroll(pathBeforeLast, F(a[a.Length - 1]))) Player.Print("No ScrollRect or Scrollbar at " + pathBeforeLast);
                    Player.Frame(); return;
                case "wait" when a.Length == 2: Player.Run(F(a[1])); return;
                case "show":
                    var s = Player.Show(rest);
                    // An empty result for a given path is printed as the path marked inactive.
                    if (s.Length == 0 && rest != null) s = rest + " | inactive";
                    if (s.Length > 0) foreach (var l in s.Split('\n')) Player.Print(l);
                    return;
            }
            // Reached when no guard matches, such as "wait" with two arguments.
            Player.Print("Unknown command: " + line);
        }
        catch (FormatException) { Player.Print("Bad number in: " + line); }
    }
}
