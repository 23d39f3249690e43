// Starts the game: `dotnet run --project example [data folder] [--no-server] [--ad-fail] [--facebook id:name[,friendId:name...]]`
// (--facebook: the account the Facebook stand-in logs in, with its friends), then reads commands:
//   call Type.Method [args] | call Type[i].Method [args]   a button press on the active component of that type
//   touch down|move|up <x> <y>                             a finger on the screen (pixels, 1080 x 1920, origin bottom left)
//   key escape                                             the back key
//   wait <seconds>                                         steps the frames
//   show                                                   the stage, the popups, the texts on screen
//   quit
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class Program
{
    public static void Main(string[] args)
    {
        int facebook = Array.IndexOf(args, "--facebook");
        if (facebook >= 0)
        {
            string[][] people = args[facebook + 1].Split(',').Select(p => p.Split(':')).ToArray();
            Facebook.Unity.FB.account = new Facebook.Unity.FacebookAccount { id = people[0][0], name = people[0][1] };
            foreach (string[] friend in people.Skip(1))
                Facebook.Unity.FB.account.friends.Add(new KeyValuePair<string, string>(friend[0], friend[1]));
            args = args.Where((a, i) => i != facebook && i != facebook + 1).ToArray();
        }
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
        UnityEngine.Engine.Quit();
    }
}
