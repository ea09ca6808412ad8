using System;

namespace Player
{
    /// <summary>
    /// The start: runs the game and reads one command a line from standard input.
    /// Options: --prefs FILE (the PlayerPrefs file, default player.prefs.xml), --seed N (for Random).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string prefs = "player.prefs.xml";
            int? seed = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--prefs")
                {
                    prefs = args[i + 1];
                }
                else if (args[i] == "--seed")
                {
                    seed = int.Parse(args[i + 1]);
                }
            }
            Host host = new Host(prefs, seed, Console.Out);
            string line;
            while (host.Running && (line = Console.ReadLine()) != null)
            {
                host.Execute(line);
            }
            return 0;
        }
    }
}
