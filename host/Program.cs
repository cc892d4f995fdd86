using System;
using System.IO;

namespace NorriZo.Host
{
    /// <summary>
    /// The start: plays the part of the Unity player. It registers the scenes, loads the first one, and runs the
    /// player loop, taking the player's actions from standard input (one a line, see Player.Do).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // "demo" starts the studio's demo scene instead of the game.
            Player player = args.Length > 0 && args[0] == "demo" ? Player.Start(DemoScene.Name) : Player.Start();
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (!player.Do(line))
                {
                    break;
                }
            }
            player.Quit();
            return 0;
        }
    }
}
