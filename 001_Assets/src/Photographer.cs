using System.Collections;
using UnityEngine;
using DravaRix;
/// <summary>
/// Takes screenshots with a custom background and, if set, extra passes with alpha and alpha-cutout
/// replacement shaders.
/// </summary>
public class Photographer : MonoBehaviour
{
    public string ScreenshotName;
    public Color BackgroundColor;
    public Shader AlphaShader;
    public Shader AlphaCutoutShader;

    [LookLikeButton]
    public bool TakePicture;

    /// <summary>
    /// An inspector toggle used as a button: it resets itself and then triggers the capture.
    /// </summary>
    private void OnValidate()
    {
        if (TakePicture)
        {
            TakePicture = false;
            TakePictureNow();
        }
    }



    [ContextMenu("Take Picture")]
    void TakePictureNow()
    {
        // Coroutines run only in play mode, so in the editor nothing happens.
        if (Application.isPlaying)
        {
            StartCoroutine(CaptureScreenshots());
        }
    }

    IEnumerator CaptureScreenshots()
    {
        // Wait for a frame so that the Component data is changed
        yield return new WaitForSeconds(0.05f);

        // Scene Background color
        // Save the current color and set the new one
        var normalBackgroundColor = Camera.main.backgroundColor;
        // The original colour is put back at the end of the coroutine.
        Camera.main.backgroundColor = BackgroundColor;

        // Wait for a frame so that the Camera can be refreshed with the new color
        yield return new WaitForSeconds(0.05f);

        // Capture the screenshot
        Application.CaptureScreenshot(ScreenshotName.TrimEnd(' ') + ".png");

        // Wait for a fram to retrieve the screenshot
        yield return new WaitForSeconds(0.05f);




        // Alpha
        // Set the Background color to black
        Camera.main.backgroundColor = Color.black;

        // Each shader pass is optional; a null shader skips that file.
        if (AlphaShader != null)
        {
            // Wait for a frame so that the Camera can be refreshed with the new color
            yield return new WaitForSeconds(0.05f);

            // Set the RenderMode to Alpha
            Camera.main.SetReplacementShader(AlphaShader, null);

            // Wait for a frame so that the Camera can be refreshed with the new render mode
            yield return new WaitForSeconds(0.05f);

            // Capture the screenshot

            Application.CaptureScreenshot(ScreenshotName + "Alpha.png");
        }

        if (AlphaCutoutShader != null)
        {
            // Wait for a frame so that the Camera can be refreshed with the new render mode
            yield return new WaitForSeconds(0.05f);

            // Set the RenderMode to AlphaCutout
            Camera.main.SetReplacementShader(AlphaCutoutShader, null);

            // Wait for a frame so that the Camera can be refreshed with the new render mode
            yield return new WaitForSeconds(0.05f);

            // Capture the screenshot
            Application.CaptureScreenshot(ScreenshotName + "AlphaCutout.png");
        }








        // Wait for a frame
        yield return new WaitForSeconds(0.05f);

        // Reset properties
        Camera.main.backgroundColor = normalBackgroundColor;
        // Undoes any replacement shader so the camera renders normally again.
        Camera.main.ResetReplacementShader();
    }
}
