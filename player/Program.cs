// The Unity player's part: reads the settings, registers the two scenes, starts the engine on
// MainScene and runs frames in real time while taking commands from standard input (one per line).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string market = Environment.GetEnvironmentVariable("BACKGAMMON_MARKET") ?? "CafeBazaar";
        string data = Environment.GetEnvironmentVariable("BACKGAMMON_DATA");
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--market" && i + 1 < args.Length) market = args[++i];
            else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--quiet") EngineHost.LogToConsole = false;
            else if (args[i] == "--installed" && i + 1 < args.Length) EngineHost.InstalledApps.UnionWith(args[++i].Split(','));
            else { Console.Error.WriteLine("usage: Player [--market CafeBazaar|GooglePlay|Myket|itunes|GlobalGooglePlay|NoBazaar|noBazaarGoogle] [--data DIR] [--installed PKG,PKG] [--quiet]\n" + Commands.Help); return 2; }
        }
        if (string.IsNullOrEmpty(data))
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            data = Path.Combine(string.IsNullOrEmpty(local) ? Path.GetTempPath() : local, "Backgammon");
        }
        Directory.CreateDirectory(data);
        EngineHost.DataPath = data;
        EngineHost.SetScreen(1920, 1080);   // a landscape phone, as the game is played

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); });
        reader.IsBackground = true;
        reader.Start();

        Scenes.Register(market);
        Animations.Hook();
        Commands.Init();
        EngineHost.Start("MainScene");
        while (!EngineHost.HasQuit)
        {
            if (lines.TryTake(out var line))
            {
                if (Console.IsInputRedirected) Commands.Out.WriteLine("> " + line);
                if (!Commands.Run(line)) break;
            }
            else if (lines.IsCompleted) Commands.Run("quit");
            else Commands.Step();
        }
        return 0;
    }
}
