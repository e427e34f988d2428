/*
 * Writes the texture as share.png under persistentDataPath, creating that folder if needed, then
 * shares the file with a store link built from Application.identifier.
 */
using System.IO;
using UnityEngine;

public class Test : MonoBehaviour
{
    public void ShareScreenshotWithText(Texture2D texture)
    {
        string path = Path.Combine(Application.persistentDataPath, "share.png");
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        new NativeShare().AddFile(path).SetText("https://play.google.com/store/apps/details?id=" + Application.identifier).Share();
    }
}
