/*
 * Captures the screen, crops it to a rectangle and writes it as a PNG under
 * Application.persistentDataPath, then reports the filename through a callback; TakeScreenshot
 * runs this capture as a coroutine on this component.
 */
using System;
using System.Collections;
using UnityEngine;
using System.IO;
using Lanretor;

public class ImageSaver : MonoBehaviour
{
	public void Start()
	{
		
	}
	
	public void TakeScreenshot(string filename, Rect screenshotRect, Action<string> callback)
	{
        StartCoroutine(SaveToPNG(filename, screenshotRect, callback));
	}

	public IEnumerator SaveToPNG(string filename, Rect screenshotRect, Action<string> callback)
	{
		// The capture has to wait until the frame has finished rendering.
		yield return new WaitForEndOfFrame();
		
		var tex = ScreenCapture.CaptureScreenshotAsTexture(1);
		
        tex = CropTexture(tex, screenshotRect);

		// Encode texture into PNG
		byte[] bytes = tex.EncodeToPNG();
		Destroy(tex);
		
		var fullPath = Application.persistentDataPath + "/" + filename + ".png";
		
		try
		{
			File.WriteAllBytes (fullPath, bytes);
			UnityEngine.Debug.Log("Saved to: " + fullPath);
            callback(filename);
		}
		catch(Exception)
		{
            // The callback receives the filename on success and on failure alike, so it signals
            // completion rather than success.
            callback(filename);
		}
	}
	
    /// <summary>
    /// The size is clipped to the source: a 1000x2000 rect on a 1080x1920 capture yields 1000x1920.
    /// Pixels are read from the bottom-left, alpha is dropped, and oldTex is destroyed.
    /// </summary>
    public static Texture2D CropTexture(Texture2D oldTex, Rect rect)
    {
        var width = Mathf.Min((int)rect.width, oldTex.width);
        var height = Mathf.Min((int)rect.height, oldTex.height);
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        Color[] color = oldTex.GetPixels((int)rect.x, (int)rect.y, width, height);
        tex.SetPixels(color, 0);
        Destroy(oldTex);

        return tex;
    }
}
