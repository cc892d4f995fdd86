/*
 * Captures the fully rendered screen, crops it to the screen-space rectangle between two UI corner
 * markers, and writes the crop as a PNG under the persistent data path. TakeScreenshot only starts
 * the coroutine, so the capture and save happen at the end of the current frame, after the call
 * has returned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class Screenshotter : MonoBehaviour
{
    public Image image;
    public RectTransform botLeft;
    public RectTransform topRight;

    IEnumerator RecordFrame()
    {
        yield return new WaitForEndOfFrame();
        var texture = ScreenCapture.CaptureScreenshotAsTexture(1);
        var camera = image.GetComponentInParent<Canvas>().worldCamera;
        var botleftSPos = camera.WorldToScreenPoint(botLeft.position);
        var topRightSPos = camera.WorldToScreenPoint(topRight.position);
        Debug.Log("L: " + botleftSPos + " R: " + topRightSPos+" SC: "+Screen.width+","+Screen.height);
        // The corners are projected through the canvas camera first. For example, corners at
        // (100,50) and (500,350) give a 400x300 rect anchored at (100,50).
        Vector2 difference = new Vector2(topRightSPos.x - botleftSPos.x, topRightSPos.y - botleftSPos.y);
        Rect rect = new Rect(botleftSPos.x, botleftSPos.y, difference.x, difference.y);
        Debug.Log("difference: "+difference+" "+rect);
        texture = ImageSaver.CropTexture(texture, rect);
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);
        string filename = "wahahaha_" + DateTime.Now.ToString("MM-dd-yy_hh-mm-ss");
        string fullPath = Application.persistentDataPath + "/" + filename + ".png";
        try
        {
            File.WriteAllBytes(fullPath, bytes);
            Debug.Log("Saved to: " + fullPath);
        }

        catch (Exception)
        { 
        }
    }

    public void TakeScreenshot()

    {

        StartCoroutine(RecordFrame());
    }
}
