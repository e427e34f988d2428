using System.Collections;
using UnityEngine;

public class ScreenShotTaker : MonoBehaviour
{
    public void TakeScreenShot()
    {
        StartCoroutine(Capture());
    }
    // The screen is complete only at the end of the frame.
    IEnumerator Capture()
    {
        yield return new WaitForEndOfFrame();
        GameGenerator generator = FindObjectOfType<GameGenerator>();
        generator.SS = ScreenCapture.CaptureScreenshotAsTexture();
        generator.GameCompletion();
    }
}
