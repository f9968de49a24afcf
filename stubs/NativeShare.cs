// Stand-in for NativeShare, the device's share sheet: Share() prints what would be shared.
using UnityEngine;

public class NativeShare
{
  readonly List<string> files = new List<string>();
  string subject, text, title, target;

  /// <summary>
  /// Any path is kept here; the plugin logs an error and skips a path with no file.
  /// </summary>
  public NativeShare AddFile(string filePath) { files.Add(filePath); return this; }
  public NativeShare SetSubject(string value) { subject = value; return this; }
  public NativeShare SetText(string value) { text = value; return this; }
  public NativeShare SetTitle(string value) { title = value; return this; }
  public NativeShare SetTarget(string value) { target = value; return this; }

  public void Share() =>
    Debug.Log($"[NativeShare] share sheet: title '{title}', subject '{subject}', text '{text}', files {files.Count}, target '{target}'");
}
