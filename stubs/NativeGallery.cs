// Stand-in for the NativeGallery and NativeShare plug-ins: the phone's gallery is a folder, the share sheet prints what it would share.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public delegate void MediaSaveCallback(bool success, string path);

    public static void SaveImageToGallery(byte[] mediaBytes, string album, string filename, MediaSaveCallback callback)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", album), path = Path.Combine(folder, filename);
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(path, mediaBytes);
        Debug.Log("Saved to gallery " + path);
        callback?.Invoke(true, path);
    }
}

public class NativeShare
{
    string file, text;

    public NativeShare AddFile(string filePath) { file = filePath; return this; }
    public NativeShare SetText(string shareText) { text = shareText; return this; }
    public void Share() => Debug.Log("Share " + file + " " + text);
}
