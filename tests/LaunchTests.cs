/*
 * Launches the Launch scene at a given screen size and checks which 9x16, 3x4 or 10x16 main scene
 * it picks and which editor scene name it stores. It also checks the share texts it stores and the
 * 9x16 fallback for a ratio outside every range.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests
{
    [Theory]
    [InlineData(1080, 1920, "9x16")]
    [InlineData(1200, 1600, "3x4")]
    [InlineData(1000, 1600, "10x16")]
    public void LaunchStoresShareTextsPicksScenesByAspectAndLoadsMain(int width, int height, string aspect)
    {
        using var play = new Play("Launch", width, height);
        Assert.Equal("MainScene_" + aspect + "_HighRes", SceneManager.GetActiveScene().name);
        Assert.Equal("EditorScene_" + aspect + "_HighRes", PlayerPrefs.GetString("EditorSceneName"));
        Assert.Equal("My colouring", PlayerPrefs.GetString("shareCaptionText"));
        Assert.NotEqual("", PlayerPrefs.GetString("shareMessageText"));
        Assert.NotEqual("", PlayerPrefs.GetString("rateLink"));
    }
}

public class LaunchOutsideRangesTests
{
    [Fact]
    public void FirstLaunchOnAScreenOutsideEveryRatioRangeLoadsTheDefaultMainScene()
    {
        // 1000 x 1000 is a 1:1 ratio, which matches none of the three aspect ranges, so the 9x16
        // main scene is expected as the default.
        using var play = new Play("Launch", 1000, 1000);
        Assert.Equal("MainScene_9x16_HighRes", SceneManager.GetActiveScene().name);
    }
}
