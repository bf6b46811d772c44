// Stand-in for the Prime31 Etcetera Android plugin (global namespace, as its callers name it without a using):
// native alerts, the photo album chooser and loading a picture file. There is no device UI here: an alert is written
// to the log, the album chooser never returns a picture, and a texture is read from the file when the file exists.
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroidManager
{
    public static event Action<string> albumChooserSucceededEvent;
}

public static class EtceteraAndroid
{
    public static void showAlert(string title, string message, string positiveButton)
    {
        Debug.Log("Alert: " + title + ": " + message);
    }

    public static void promptForPictureFromAlbum(string name) { }

    public static Texture2D textureFromFileAtPath(string filePath)
    {
        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath)) return null;
        Texture2D texture = new Texture2D(1, 1);
        texture.LoadImage(File.ReadAllBytes(filePath));
        return texture;
    }
}
