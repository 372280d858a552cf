// Stand-in for the NativeShare plug-in (global NativeShare): Share logs what it was asked to share.
using System.Collections.Generic;

public class NativeShare
{
    private string _text = "";
    private string _title = "";
    private string _subject = "";
    private readonly List<string> _files = new List<string>();

    public NativeShare SetText(string text)
    {
        _text = text;
        return this;
    }

    public NativeShare SetTitle(string title)
    {
        _title = title;
        return this;
    }

    public NativeShare SetSubject(string subject)
    {
        _subject = subject;
        return this;
    }

    public NativeShare AddFile(string filePath, string mime)
    {
        _files.Add(filePath + " (" + mime + ")");
        return this;
    }

    /// <summary>
    /// No system share sheet opens here, unlike the plug-in; the call returns at once with nothing
    /// shown.
    /// </summary>
    public void Share()
    {
        UnityEngine.Debug.Log("NativeShare: Share title=\"" + _title + "\" subject=\"" + _subject + "\" text=\"" + _text + "\" files=" + string.Join(", ", _files));
    }
}
