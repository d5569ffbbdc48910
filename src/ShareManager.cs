/*
 * Keeps one persistent instance that captures a screenshot and shares it. TakeAndShareScreenshot
 * deletes the old file, requests a new capture, waits up to two seconds for the file to open, then
 * calls Share with its path. GetShareBtnImage loads that same file into a sprite.
 */
using System.IO;
using System.Collections;
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    private static ShareManager instance = default;
    private string screenshotName = "Screenshot.png";

    private ShareManager() { }

    public static ShareManager Instance => instance;

    public string ScreenshotPath => Path.Combine(Application.persistentDataPath, screenshotName);

    private void Awake()
    {
        // The first instance survives scene loads. Any later one destroys its whole object.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void TakeAndSaveScreenshot()
    {
        ScreenCapture.CaptureScreenshot(screenshotName);
    }

    public void ClearScreenshot()
    {
        File.Delete(ScreenshotPath);
    }

    public void Share(string text, bool includeLink, string imagePath = "", string url = "", string subject = "")
    {
        Debug.Log("No sharing set up for this platform.");
    }

    public void TakeAndShareScreenshot(string text, bool includeLink, string url = "", string subject = "")
    {
        StartCoroutine(ShareScreenshotCo(text, includeLink, url, subject));
    }

    private IEnumerator ShareScreenshotCo(string text, bool includeLink, string url = "", string subject = "")
    {
        float timeout = 2f;
        float timer = 0f;

        // Deleting first keeps the polling below from finding the previous screenshot.
        ClearScreenshot();
        TakeAndSaveScreenshot();

        while (!IsFileAvailable(ScreenshotPath))
        {
            timer += Time.deltaTime;

            if (timer >= timeout)
            {
                // After two seconds Share still runs, even if the file never appeared.
                break;
            }

            yield return null;
        }

        Share(text, includeLink, ScreenshotPath, url, subject);
    }

    public Sprite GetShareBtnImage()
    {
        WWW www = new WWW($"file://{ScreenshotPath}");
        Texture2D texture = www.textureNonReadable;
        www.Dispose();

        // The sprite covers the whole texture, with its pivot at the centre.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
            new Vector2(0.5f, 0.5f));
    }

    bool IsFileAvailable(string path)
    {
        try
        {
            // Opening fails while the file is missing or held open elsewhere, and that counts as
            // unavailable.
            using (var stream = new FileStream(path, FileMode.Open))
            {
                return true;
            }
        }
        catch
        {
            return false;
        }
    }
}
