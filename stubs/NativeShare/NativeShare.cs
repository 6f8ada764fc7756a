// Stand-in for yasirkula's NativeShare (global; no share sheet here, so Share() prints it on the console): Share() appends the share to
// NativeShare.Shares. TargetExists is true only for packages a test or host puts in InstalledTargets.
using System.Collections.Generic;

public class NativeShare
{
    public static readonly List<NativeShare> Shares = new List<NativeShare>();
    public static readonly HashSet<string> InstalledTargets = new HashSet<string>();

    public string Text { get; private set; }
    public string Title { get; private set; }
    public string Subject { get; private set; }
    public string Target { get; private set; }
    public List<string> Files { get; } = new List<string>();

    public static bool TargetExists(string androidPackageName) { return InstalledTargets.Contains(androidPackageName); }

    public NativeShare SetText(string text) { Text = text; return this; }
    public NativeShare SetTitle(string title) { Title = title; return this; }
    public NativeShare SetSubject(string subject) { Subject = subject; return this; }
    public NativeShare SetTarget(string androidPackageName) { Target = androidPackageName; return this; }
    public NativeShare AddFile(string filePath) { Files.Add(filePath); return this; }

    public void Share() { Shares.Add(this); System.Console.WriteLine("[share sheet] " + Title + ": " + Text); }
}
