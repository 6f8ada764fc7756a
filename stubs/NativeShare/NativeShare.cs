// Stand-in for yasirkula's NativeShare (global; no share sheet here, so Share() prints it on the console).
// TargetExists is true only for the apps on the stand-in phone (EngineHost.InstalledApps).
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    public string Text { get; private set; }
    public string Title { get; private set; }
    public string Subject { get; private set; }
    public string Target { get; private set; }
    public List<string> Files { get; } = new List<string>();

    public static bool TargetExists(string androidPackageName) { return EngineHost.InstalledApps.Contains(androidPackageName); }

    public NativeShare SetText(string text) { Text = text; return this; }
    public NativeShare SetTitle(string title) { Title = title; return this; }
    public NativeShare SetSubject(string subject) { Subject = subject; return this; }
    public NativeShare SetTarget(string androidPackageName) { Target = androidPackageName; return this; }
    public NativeShare AddFile(string filePath) { Files.Add(filePath); return this; }

    public void Share() { System.Console.WriteLine("[share sheet] " + Title + ": " + Text); }
}
