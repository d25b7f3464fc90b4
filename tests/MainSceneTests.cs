/*
 * Exercises the main scene's gallery, layout saving, and saving, opening and sharing of pictures
 * with stamps. Saved writes a 500 x 600 picture under Gallery, plus a .stm stamp list when stamps
 * are given. Play's prepareData runs it before the scene starts, so the gallery sees the files at
 * launch. Drawn builds a new picture through the editor, and Corner and Size turn RectTransforms
 * into world-space positions for comparing layouts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainSceneTests
{
    /// <summary>
    /// World-space position of the rect's lower-left corner, so results do not depend on pivot or
    /// anchors.
    /// </summary>
    static Vector2 Corner(Transform t) { var rt = (RectTransform)t; return rt.TransformPoint(rt.rect.min); }
    /// <summary>
    /// World-space width and height, taken as the difference of the two transformed corners, so
    /// parent scales are included.
    /// </summary>
    static Vector2 Size(Transform t) { var rt = (RectTransform)t; return (Vector2)rt.TransformPoint(rt.rect.max) - (Vector2)rt.TransformPoint(rt.rect.min); }

    /// <summary>Writes a saved picture Gallery/NAME (500 x 600, as the editor saves) and its .stm with these stamps.</summary>
    static void Saved(string data, string name, params stampSaveData[] stamps)
    {
        ES2.SaveImage(new Texture2D(500, 600), data + "/Gallery/" + name);
        var helper = new stampSaveHelper();
        helper.stampSaveList.AddRange(stamps);
        // No .stm is written for a picture without stamps, so the tests also cover gallery entries
        // that have only the image.
        if (stamps.Length > 0) ES2.Save(helper, data + "/Gallery/" + name + ".stm");
    }

    static stampSaveData Stamp(int sprite, float x, float y, float size) => new stampSaveData
    {
        stampSpriteIndex = sprite, siblingIndex = 1, localPosition = new Vector2(x, y),
        localScale = new Vector3(0.75f, 0.75f, 1), localSize = new Vector2(size, size),
    };

    static string Gallery(string name) => Application.persistentDataPath + "/Gallery/" + name;

    /// <summary>A new picture of the test mask with region A filled and stamp 3 (size 1, 100 x 100) centred on mask pixel (30, 80), i.e. at (255, 755) in the picture.</summary>
    static Play Drawn(System.Action<string> prepareData = null) => new Play(prepareData: prepareData).Do(
        "new test", "click tutorialClose", "tap " + Play.At(25, 60),
        "click _Stamp_Button", "click stampButton(Clone) 2", "click stampSubToggle03", "tap " + Play.At(30, 80));

    [Fact]
    public void GalleryShowsEachPictureWithItsStampsScaledToTheThumbnail()
    {
        // Stamp index 2 is expected to show the sprite stamp03.
        var saved = Stamp(2, 100, 240, 0);
        saved.localScale = new Vector3(0.5f, 0.5f, 1);
        saved.localSize = new Vector2(200, 120);
        using var play = new Play(prepareData: data => Saved(data, "AOI_1__test.png", saved));

        var thumb = Play.Find("AOI_1__test.png");
        Assert.Equal(500, thumb.GetComponent<RawImage>().texture.width);
        var stamp = thumb.transform.GetChild(0).GetChild(0);
        Assert.True(stamp.gameObject.activeInHierarchy);
        Assert.Equal("stamp03", stamp.GetComponent<Image>().sprite.name);
        // A stamp saved at (100, 240) with size 200 x 120 and scale 0.5 is expected to sit 25, 60
        // in from the thumbnail corner and cover 50 x 30.
        Assert.Equal(Corner(thumb.transform) + new Vector2(25, 60), Corner(stamp));
        Assert.Equal(new Vector2(50, 30), Size(stamp));
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), stamp.localScale);
    }

    [Fact]
    public void SavedLayoutIsAppliedAtTheNextStartOfTheScene()
    {
        using var play = new Play();
        var title = Play.Find<RectTransform>("Title");
        title.anchoredPosition = new Vector2(100, 900);
        play.Do("click SaveLayoutButton");
        // The layout is stored under a tag made of the scene name plus a screen suffix, so every
        // resolution keeps its own layout.
        Assert.True(ES2.Exists("sceneData.scn?tag=MainScene_9x16_HighRes_9a16"));

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        play.Host.Wait(0.5f);
        // NotSame proves the scene really reloaded, so the position below comes from the save and
        // not from the edited object.
        Assert.NotSame(title, Play.Find<RectTransform>("Title"));
        Assert.Equal(new Vector2(100, 900), Corner(Play.Find("Title").transform));

        // A save with one entry more than the canvas holds, then a screen whose tag has no save.
        var layout = ES2.Load<rectTrHelper>("sceneData.scn?tag=MainScene_9x16_HighRes_9a16");
        // The duplicated entry makes the save list one longer than the canvas has RectTransforms.
        layout.listrectTrData.Add(layout.listrectTrData[1]);
        ES2.Save(layout, "sceneData.scn?tag=MainScene_9x16_HighRes_9a16");
        // 1080 wide loads the padded save. 1200 x 1920 has a different tag with no save, so that
        // case covers a missing layout.
        foreach (int width in new[] { 1080, 1200 })
        {
            Screen.SetResolution(width, 1920, false);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            play.Host.Wait(0.5f);
        }
        // Both cases must pass without any logged exception.
        Assert.DoesNotContain(play.Log, l => l.StartsWith("Exception"));
    }

    [Fact]
    public void DeviceAndScreenAreLoggedAtStart()
    {
        using var play = new Play();
        Assert.Contains(play.Log, l => l.StartsWith("Device model: "));
        Assert.Contains("Scene: 1080, 1920", play.Log);
    }

    [Fact]
    public void OpenLoadsTheSavedPictureItsMaskAndItsStamps()
    {
        using var play = new Play(prepareData: data => Saved(data, "AOI_1__test.png", Stamp(1, 200, 300, 100)));
        play.Do("open AOI_1__test.png");

        Assert.Equal("AOI_1__test.png", Play.Find<RawImage>("baseArea").texture.name);
        Assert.Equal("test", Play.Find<RawImage>("maskArea").texture.name);
        var stamp = Play.Find("stampsContainerEditor").transform.GetChild(1);
        Assert.True(stamp.gameObject.activeInHierarchy);
        Assert.Equal("stamp02", stamp.GetComponent<Image>().sprite.name);
        // The stamp saved at (200, 300) with size 100 is expected to land at (240, 600) in world
        // space inside the editor's stamp container.
        Assert.Equal(new Vector2(240, 600), Corner(stamp));
    }

    [Fact]
    public void SaveWritesGalleryShareAndStampsUnderTheNextNumber()
    {
        // With AOI_4 already in the gallery, the next save must take number 5.
        using var play = Drawn(data => Saved(data, "AOI_4__test.png"));
        play.Do("click _SaveButton");

        Assert.Equal(500, ES2.LoadImage(Gallery("AOI_5__test.png")).width);
        // The share copy is half the 600-pixel height of the gallery picture.
        Assert.Equal(300, ES2.LoadImage(Application.persistentDataPath + "/Share/AOI_5__test.png").height);
        var stamp = Assert.Single(ES2.Load<stampSaveHelper>(Gallery("AOI_5__test.png.stm")).stampSaveList);
        Assert.Equal(2, stamp.stampSpriteIndex);
        Assert.Equal(1, stamp.siblingIndex);
        // The stamp placed on mask pixel (30, 80) is saved at (255, 755) with scale one and size
        // 100 x 100, as described for Drawn.
        Assert.Equal(new Vector2(255, 755), stamp.localPosition);
        Assert.Equal(Vector3.one, stamp.localScale);
        Assert.Equal(new Vector2(100, 100), stamp.localSize);
    }

    [Fact]
    public void AfterAOI_9AndAOI_10ANewPictureIsSavedAsAOI_11AndBothStayUntouched()
    {
        var old = new[] { "AOI_9__test.png", "AOI_9__test.png.stm", "AOI_10__test.png", "AOI_10__test.png.stm" };
        // 10 sorts before 9 as text, so only a numeric comparison of the numbers gives 11 next.
        using var play = Drawn(data => { Saved(data, old[0], Stamp(0, 10, 20, 50)); Saved(data, old[2], Stamp(1, 30, 40, 60)); });
        var before = old.Select(f => File.ReadAllBytes(Gallery(f))).ToList();
        play.Do("click _SaveButton");

        Assert.True(File.Exists(Gallery("AOI_11__test.png")));
        // The older files must be byte-for-byte unchanged, so saving never rewrites an existing
        // number.
        Assert.Equal(before, old.Select(f => File.ReadAllBytes(Gallery(f))));
    }

    [Fact]
    public void AGalleryFileWithoutTheSeparatorStillLetsANewPictureSave()
    {
        // A file whose name has no __ separator must neither stop the save nor be taken as a
        // numbered picture.
        using var play = Drawn(data => Saved(data, "cover.png"));
        play.Do("click _SaveButton");
        Assert.Single(Directory.GetFiles(Gallery(""), "AOI_*__test.png"));
    }

    [Fact]
    public void HomeSavesAChangedPictureUnderItsOwnNameThenShowsIt()
    {
        using var play = new Play(prepareData: data => Saved(data, "AOI_1__test.png", Stamp(1, 200, 300, 100)));
        play.Do("open AOI_1__test.png", "click tutorialClose", "click _Stamp_Button", "click stampSubToggle03",
            "tap " + Play.At(30, 80), "click _HomeButton");

        Assert.StartsWith("MainScene", SceneManager.GetActiveScene().name);
        // Home after a change overwrites AOI_1 and its .stm instead of creating AOI_2.
        Assert.Equal(new[] { "AOI_1__test.png", "AOI_1__test.png.stm" }, ES2.GetFiles(Gallery("")));
        Assert.Equal(2, ES2.Load<stampSaveHelper>(Gallery("AOI_1__test.png.stm")).stampSaveList.Count);
        // The thumbnail in the main scene then shows both the original and the new stamp.
        Assert.Equal(2, Play.Find("AOI_1__test.png").transform.GetChild(0).childCount);
    }

    [Fact]
    public void HomeAfterASaveGoesStraightToTheMainScene()
    {
        using var play = Drawn();
        play.Do("click _SaveButton");
        // With the gallery folder gone, a second save would have to recreate it. Its absence
        // afterwards shows Home skipped saving a picture that had already been saved.
        Directory.Delete(Gallery(""), true);
        play.Do("click _HomeButton", "wait 1");

        Assert.StartsWith("MainScene", SceneManager.GetActiveScene().name);
        Assert.False(Directory.Exists(Gallery("")));
    }

    [Fact]
    public void ShareButtonHandsTheHalfSizePictureToTheShareIntent()
    {
        using var play = Drawn();
        play.Do("click _shareButton");
        Assert.True(Play.Find("_ShareOptionsDialog").activeSelf);
        play.Do("click ShareTwitter");
        // The image handed over is 250 x 300, half of the 500 x 600 picture.
        Assert.Contains("Share: caption \"My colouring\", message \"Look at the picture I coloured\", medium \"twitter\", image 250x300", play.Log);
        play.Do("click _SD_Close");
        Assert.False(Play.Find("_ShareOptionsDialog").activeSelf);
    }
}
