// Small replacement for the ScreenshotManager plug-in, which saves the current frame into the device's
// photo album. Here the album is a folder under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    /// <summary>Writes the frame as albumName/fileName_timestamp.fileType under persistentDataPath; returns the path.</summary>
    public static string SaveScreenshot(string fileName, string albumName, string fileType)
    {
        string path = Path.Combine(Application.persistentDataPath, albumName, $"{fileName}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss-fff}.{fileType}");
        Application.CaptureScreenshot(path);
        return path;
    }
}
