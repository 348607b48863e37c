/*
 * Static helpers that open URLs, map the system language to a two-letter code, and forward
 * sharing, leaderboard and banner-size calls to static methods of the Android class
 * com.helper.GameHelper through AndroidJavaClass. Each call builds a new AndroidJavaClass.
 * GetDeviceTestFb returns the id that the Facebook wrapper registers in test mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class GameHelper
{
    public static void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Captures the screen, writes it as screenshot.jpg in persistent data, overwriting any earlier
    /// file, frees the texture and passes the file path, url and title to the Android share method.
    /// </summary>
    public static void ShareFBImage(string url, string title)
    {
        Texture2D screenImage = ScreenCapture.CaptureScreenshotAsTexture();
        //Save Image
        byte[] bytes = screenImage.EncodeToJPG();
        Object.Destroy(screenImage);
        string filePath = Path.Combine(Application.persistentDataPath, "screenshot.jpg");
        File.WriteAllBytes(filePath, bytes);
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        activityClass.CallStatic("ShareFBImage", new object[]{filePath, url, title});
    }

    /// <summary>
    /// Only Vietnamese maps to VI; every other system language gives EN.
    /// </summary>
    public static string GetLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Vietnamese:
                return "VI";

            default:
                return "EN";
        }
    }
    public static void ShareApp(string url)
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        activityClass.CallStatic("ShareText", new object[]{url});
    }

    public static void authenLeaderboard(string idLeaderboard)
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        activityClass.CallStatic("authenLeaderboard", idLeaderboard);
    }

    public static void GetLeardBoard()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        activityClass.CallStatic("ShowLeaderboard");
    }

    public static void SumitScore(int score, string idLeaderboard)
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        activityClass.CallStatic("SubmitScore", new object[]{score, idLeaderboard});
    }

    public static int GetWidthBanner()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        return activityClass.CallStatic<int>("GetWithBanner");
    }

    public static int GetHeightBanner()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        return activityClass.CallStatic<int>("GetHeighBanner");
    }

    public static string GetDeviceTestAdmob()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        return activityClass.CallStatic<string>("GetDeviceTestAdmob");
    }

    public static string GetDeviceTestFb()
    {
        AndroidJavaClass activityClass = new AndroidJavaClass("com.helper.GameHelper");
        return activityClass.CallStatic<string>("GetDeviceTestFb");
    }
}
