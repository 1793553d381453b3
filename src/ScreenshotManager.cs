using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Takes screenshots: the screen as PNG data, kept for sharing and written to a file in the save folder.
/// </summary>
public class ScreenshotManager : MonoBehaviour
{
    public byte[] lastScreenshotTextureData;
    public string lastScreenshotFileName;
    public event Action ScreenshotTaken;

    /// <summary>Captures the screen once the frame is drawn, saves it, then runs onDone.</summary>
    public void TakeScreenshot(Action onDone)
    {
        StartCoroutine(Capture(onDone));
    }

    IEnumerator Capture(Action onDone)
    {
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        lastScreenshotTextureData = texture.EncodeToPNG();
        Destroy(texture);

        lastScreenshotFileName = "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".png";
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, lastScreenshotFileName), lastScreenshotTextureData);
        if (ScreenshotTaken != null) ScreenshotTaken();
        if (onDone != null) onDone();
    }

    public void ClearLastScreenshotTextureData()
    {
        lastScreenshotTextureData = null;
    }
}
