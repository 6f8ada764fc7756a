// Stand-in for UniClipboard (global; no system clipboard here): the text is kept in memory.
public static class UniClipboard
{
    static string text = "";

    public static void SetText(string str) { text = str ?? ""; }
    public static string GetText() { return text; }
}
