// Starts the game: `dotnet run --project example [data folder] [--no-server] [--ad-fail]`, then reads commands:
//   call Type.Method [args] | call Type[i].Method [args]   a button press on the active component of that type
//   touch down|move|up <x> <y>                             a finger on the screen (pixels, 1080 x 1920, origin bottom left)
//   key escape                                             the back key
//   wait <seconds>                                         steps the frames
//   show                                                   the stage, the popups, the texts on screen
//   quit
using System;
using System.IO;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        string folder = args.FirstOrDefault(a => !a.StartsWith("--")) ?? Path.Combine(AppContext.BaseDirectory, "data");
        UnityEngine.Advertisements.Advertisement.fail = args.Contains("--ad-fail");
        Host.Start(Path.GetFullPath(folder), startServer: !args.Contains("--no-server"));
        Console.Write(Host.Show());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Host.Run(line));
            if (UnityEngine.Application.quit) break;
        }
    }
}
