// Starts the game: SanGuo.Host [--save DIR] [--time-url URL], then reads the player's lines from standard input.
using System;
using System.IO;

namespace SanGuoHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string save = Path.Combine(Environment.CurrentDirectory, "save");
            string timeUrl = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--save") save = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--time-url") timeUrl = args[i + 1];
            }
            Directory.CreateDirectory(save);
            using (var player = new Player(save, timeUrl))
            {
                Console.WriteLine("ready: tap PATH | touch X Y | drag X1 Y1 X2 Y2 | slide PATH VALUE | wait SECONDS | show [PATH] | quit");
                string line, output = "";
                while (output != "bye" && (line = Console.ReadLine()) != null)
                {
                    output = player.Command(line);
                    Console.WriteLine(output);
                }
                // the end of input leaves the game as quit does
                if (output != "bye") Console.WriteLine(player.Command("quit"));
            }
            return 0;
        }
    }
}
