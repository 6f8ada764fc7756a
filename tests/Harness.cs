using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as the README starts it: the stand-in game server once for the whole run, and
// the player with a script of typed commands and a data folder of its own (a fresh guest unless a
// test hands the same folder to a second start).
public static class Game
{
    static Process server;
    static readonly string Root = FindRoot();
    static readonly string Config = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;

    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(d.FullName, "Backgammon.sln"))) d = d.Parent;
        return d.FullName;
    }

    // A file built for a project of the solution, e.g. Built("player", "Player.dll").
    public static string Built(string project, string file)
    {
        return Path.Combine(Root, project, "bin", Config, "net10.0", file);
    }

    public static void StartServer()
    {
        if (server != null) return;
        server = Start(Built("stubs/GameServer", "GameServer.dll"), "--robot-delay-ms", "150", "--match-wait-ms", "300", "--vs-delay-ms", "500");
        server.OutputDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (InvalidOperationException) { } };
        for (int i = 0; i < 100; i++)
        {
            try { using (new TcpClient("localhost", 8085)) return; }
            catch (SocketException) { Thread.Sleep(100); }
        }
        throw new TimeoutException("the stand-in server did not start");
    }

    static Process Start(string dll, params string[] args) { return Process.Start(Info(dll, args)); }

    // A program of the solution, started with its input and output redirected.
    public static ProcessStartInfo Info(string dll, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
        info.ArgumentList.Add(dll);
        foreach (var a in args) info.ArgumentList.Add(a);
        return info;
    }

    // Edits the running server's data file (pairs of old and new text) for the body, then restores it;
    // the server reloads the file when it changes.
    public static void WithData(Action<Action<string, string>> body, params string[] edits)
    {
        StartServer();
        string path = Built("stubs/GameServer", "data.json"), original = File.ReadAllText(path);
        DateTime written = File.GetLastWriteTimeUtc(path);   // kept, so that a later build still sees the source as newer
        Action<string, string> edit = (from, to) =>
        {
            string s = File.ReadAllText(path);
            Assert.Contains(from, s);
            File.WriteAllText(path, s.Replace(from, to));
            Thread.Sleep(700);   // the server looks at the file every 300 ms
        };
        try
        {
            for (int i = 0; i + 1 < edits.Length; i += 2) edit(edits[i], edits[i + 1]);
            body(edit);
        }
        finally { File.WriteAllText(path, original); File.SetLastWriteTimeUtc(path, written); Thread.Sleep(700); }
    }

    public static string NewData()
    {
        string dir = Path.Combine(Path.GetTempPath(), "backgammon-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Plays one start of the program with these commands and returns what it printed.
    public static string PlayIn(string market, string data, params string[] commands)
    {
        return Run(new[] { "--quiet", "--market", market, "--data", data }, null, null, commands);
    }

    // The player with these arguments (without --quiet its log is kept in the output) and time zone;
    // `at` runs when the player echoes that command.
    public static string Run(string[] args, string timeZone, Tuple<string, Action> at, params string[] commands)
    {
        StartServer();
        var p = new Process { StartInfo = Info(Built("player", "Player.dll"), args) };
        if (timeZone != null) p.StartInfo.Environment["TZ"] = timeZone;
        var output = new System.Text.StringBuilder();
        p.OutputDataReceived += (s, e) =>
        {
            if (e.Data == null) return;
            lock (output) output.AppendLine(e.Data);
            if (at != null && e.Data == "> " + at.Item1) try { at.Item2(); } catch (Exception) { }   // a failed edit shows as a timeout
        };
        p.Start();
        p.BeginOutputReadLine();
        foreach (var c in commands) p.StandardInput.WriteLine(c);
        p.StandardInput.WriteLine("quit");
        p.StandardInput.Close();
        if (!p.WaitForExit(300000)) { p.Kill(); lock (output) throw new TimeoutException("the player did not quit:\n" + output); }
        p.WaitForExit();
        lock (output) return output.ToString();
    }

    public static string Play(string data, params string[] commands) { return PlayIn("CafeBazaar", data, commands); }

    // PlayIn with the game's log kept in the output; `at` runs when the player echoes that command.
    public static string PlayLoud(string market, string data, Tuple<string, Action> at, params string[] commands)
    {
        return Run(new[] { "--market", market, "--data", data }, null, at, commands);
    }

    // Each `until` command must have printed ok.
    public static void AssertReached(string output)
    {
        output = output.Replace("\r", "");
        Assert.True(output.Contains("\nok") && !output.Contains("\ntimeout"), output);
    }
}
