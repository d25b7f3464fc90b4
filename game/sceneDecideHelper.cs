/*
 * Chooses which main and editor scenes suit the screen's width-to-height ratio, saves their names
 * in PlayerPrefs, and loads the main one. Start first copies the inspector share and rate strings
 * into PlayerPrefs, then tests the ratio against five adjacent bands, and finally passes the
 * stored main scene name to the LoadALevel coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class sceneDecideHelper : MonoBehaviour
{
    AsyncOperation async = null;

    public int ScreenWidth;
    public int ScreenHeight;
    public float ScreenRatio;

    //High Res or Low Res / High Pixelation Quality or Low Pixelation Quality
    bool isLowRes = false;

    public string shareCaptionText = string.Empty;
    public string shareMessageText = string.Empty;
    public string rateLink = string.Empty;

    void Start()
    {
        // Read before the bands run; it serves only as the fallback in the final GetString.
        string mainSceneName = PlayerPrefs.GetString("MainSceneName", "MainScene_9x16_HighRes");

        // These values are rewritten on every start, so the inspector fields replace any earlier
        // stored values.
        PlayerPrefs.SetString("shareCaptionText", shareCaptionText);
        PlayerPrefs.SetString("shareMessageText", shareMessageText);
        PlayerPrefs.SetString("rateLink", rateLink);

        ScreenWidth =  Screen.width;
        ScreenHeight = Screen.height;

        ScreenRatio = (float)ScreenWidth / ScreenHeight;

        // The bands touch without overlapping, so at most one branch runs: 1080x1920 gives 0.5625
        // and picks the 9x16 scenes, 1536x2048 gives 0.75 and picks 3x4. With isLowRes false, the
        // HighRes names are stored.
        if (ScreenRatio >= 0.5615f && ScreenRatio < 0.575f) //9.0 / 16.0
        {
            if(isLowRes)
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_9x16_LowRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_9x16_LowRes");
            }
            else
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_9x16_HighRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_9x16_HighRes");
            }
        }
        if (ScreenRatio >= 0.575f && ScreenRatio < 0.615f) //3.0 / 5.0
        {
            if (isLowRes)
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_3x5_LowRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_3x5_LowRes");
            }
            else
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_3x5_HighRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_3x5_HighRes");
            }
        }
        if (ScreenRatio >= 0.615f && ScreenRatio < 0.650f) //10.0 / 16.0
        {
            if (isLowRes)
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_10x16_LowRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_10x16_LowRes");
            }
            else
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_10x16_HighRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_10x16_HighRes");
            }
        }
        if (ScreenRatio >= 0.650f && ScreenRatio < 0.740f) //2.0 / 3.0
        {
            if (isLowRes)
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_2x3_LowRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_2x3_LowRes");
            }
            else
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_2x3_HighRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_2x3_HighRes");
            }
        }
        // This band includes 0.770 itself; anything above, such as a screen wider than it is tall,
        // matches no band.
        if (ScreenRatio >= 0.740f && ScreenRatio <= 0.770f) //Arround 3.0 / 4.0
        {
            if (isLowRes)
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_3x4_LowRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_3x4_LowRes");
            }
            else
            {
                PlayerPrefs.SetString("MainSceneName", "MainScene_3x4_HighRes");
                PlayerPrefs.SetString("EditorSceneName", "EditorScene_3x4_HighRes");
            }
        }

        // Outside every range, the stored name is kept; on a first run it is missing and the
        // default read at the top is used.
        StartCoroutine(LoadALevel(PlayerPrefs.GetString("MainSceneName", mainSceneName)));
    }

    /// <summary>
    /// Single mode replaces the loaded scenes, and allowSceneActivation true lets the new scene
    /// switch in as soon as loading ends.
    /// </summary>
    IEnumerator LoadALevel(string levelName)
    {
        async = SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Single);
        async.allowSceneActivation = true;
        yield return async;
    }
}
