// The console start: does the Unity player's part. It builds the game's scene, runs the player loop
// and reads typed commands that stand for the player's touches and keys.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    const string HELP = @"tap NAME     tap the UI object named NAME (or PARENT/NAME)
drag DX DY   swipe DX, DY screen pixels on the play area (or the open list)
back         the phone's back key
wait SECONDS let time pass
show         print what the screen shows
help, quit";

    public static void Main(string[] args)
    {
        // Settings go to prefs.txt unless a --prefs PATH pair names another file. The loop stops
        // one short of the end, so a trailing --prefs with no path is ignored, and the last pair
        // given wins.
        PlayerPrefs.path = "prefs.txt";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--prefs")
                PlayerPrefs.path = args[i + 1];
        }
        GameScene.Build();
        PlayerLoop.Step();

        string line;
        while (true)
        {
            Console.Write("> ");
            // End of input (null) leaves the loop just as quit does, so the prefs are still saved
            // below.
            if ((line = Console.ReadLine()) == null)
                break;
            // Runs of spaces and tabs count as one gap, and a blank line yields no words and is
            // skipped.
            string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // Number throws FormatException for a missing or unparsable number. It is caught here,
            // so "drag 10" echoes the line and the prompt carries on.
            try
            {
                if (!Run(words))
                    break;
            }
            catch (FormatException)
            {
                Console.WriteLine("? " + line + "  (help lists the commands)");
            }
        }
        PlayerPrefs.Save();
    }

    static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                // The length test comes first, so a bare "tap" never reads words[1]; both that and
                // an unknown name print the message.
                if (words.Length < 2 || !GameScene.Tap(words[1]))
                    Console.WriteLine("nothing to tap named " + (words.Length < 2 ? "" : words[1]));
                break;
            case "drag":
                GameScene.Drag(Number(words, 1), Number(words, 2));
                break;
            case "back":
                GameScene.Back();
                break;
            case "wait":
                GameScene.Wait(Number(words, 1));
                break;
            case "show":
                Console.Write(GameScene.Show());
                break;
            case "quit":
                return false;
            // Any other first word, help included, prints the command list.
            default:
                Console.WriteLine(HELP);
                break;
        }
        return true;
    }

    static float Number(string[] words, int i)
    {
        if (words.Length <= i)
            throw new FormatException();
        // InvariantCulture makes '.' the decimal point whatever the machine's locale, so "wait
        // 0.5" reads the same everywhere.
        return float.Parse(words[i], CultureInfo.InvariantCulture);
    }
}
