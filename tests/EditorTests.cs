/*
 * Exercises the colouring editor end to end through Play, which each test creates in a using
 * declaration and feeds command strings such as new, click, tap, drag, pinch and key, then reads
 * results back from the scene by object name. Fills are the Images under baseArea whose names
 * start with fillObject, strokes are the VectorLines reached through their VectorObject2D links,
 * and stamps are the Images under stampsContainerEditor. Positions are checked in screen pixels:
 * OnScreen maps a RectTransform's rect through the stub hierarchy, and Point gives the screen spot
 * expected for a mask pixel.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// Opens a picture on the mask named test and closes the tutorial, because while the tutorial
    /// is open taps draw nothing, as the tutorial test shows.
    /// </summary>
    static Play Editor() => new Play().Do("new test", "click tutorialClose");
    static DrawManager Draw => Play.Find<DrawManager>("DrawManager");
    static MainGameManager Game => Play.Find<MainGameManager>("MainGameManager");
    /// <summary>
    /// GetComponentsInChildren returns hierarchy order, so Last() is the fill drawn in front; the
    /// recolour and undo tests rely on that.
    /// </summary>
    static List<Image> Fills() => Play.Find("baseArea").GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("fillObject")).ToList();
    static List<VectorLine> Lines() => Play.Find("baseArea").GetComponentsInChildren<VectorObject2D>().Select(o => o.vectorLine).ToList();
    static List<Image> Stamps() => Play.Find("stampsContainerEditor").GetComponentsInChildren<Image>().ToList();
    /// <summary>
    /// Maps the rect's corners through TransformPoint into world units, which are screen pixels
    /// from the bottom-left; the stub has no rotation, so the two corners give an axis-aligned box.
    /// </summary>
    static Rect OnScreen(Component c)
    {
        var rt = (RectTransform)c.transform;
        Vector2 min = rt.TransformPoint(rt.rect.min), max = rt.TransformPoint(rt.rect.max);
        return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }
    /// <summary>
    /// Passes when r contains the whole box from (xMin, yMin) to (xMax, yMax); on failure the
    /// message shows r.
    /// </summary>
    static void Covers(Rect r, float xMin, float yMin, float xMax, float yMax) =>
        Assert.True(r.xMin <= xMin && r.yMin <= yMin && r.xMax >= xMax && r.yMax >= yMax, r.ToString());
    /// <summary>
    /// Point(px, py) is (45 + 10px, 305 + 10py), so Point(25, 60) is (295, 905); tests compare it
    /// with line points and stamp centres after gestures made at Play.At with the same numbers.
    /// </summary>
    static Vector2 Point(int px, int py) => new Vector2(45 + px * 10, 305 + py * 10);

    [Fact]
    public void NewPictureLoadsTheMaskInFillModeWithStampsDisabled()
    {
        using var play = Editor();
        Assert.Equal("test", Play.Find<RawImage>("maskArea").texture.name);
        Assert.Equal(DrawMode.FILL, Draw.DrawMode);
        Assert.False(Game.CG_StampsArea.blocksRaycasts);
        Assert.False(Play.Find("deleteStampContainer").activeSelf);
    }

    [Fact]
    public void TapFillsTheRegionInThePaintColourAndATapOnALineAddsNothing()
    {
        // The second tap hits a line of the mask, so Single() also checks that it made no fill.
        using var play = Editor().Do("tap " + Play.At(25, 60), "tap " + Play.At(50, 60));
        var fill = Fills().Single();
        Assert.Equal(Game._colorList[0], fill.color);
        Assert.Equal("fillObject", fill.tag);
        Covers(OnScreen(fill), 60, 320, 540, 1480);
        // A 48 × 116 texture at 10 screen pixels a mask pixel spans 480 × 1160, the same size as
        // the box 60..540 by 320..1480 checked above.
        Assert.Equal((48, 116), (fill.sprite.texture.width, fill.sprite.texture.height));
    }

    [Fact]
    public void PaletteSetsThePaintColourAndATapOnAFillRecoloursItToTheFront()
    {
        using var play = Editor().Do("tap " + Play.At(25, 60), "tap " + Play.At(60, 60), "click colorToggle(Clone) 3");
        Assert.Equal(Game._colorList[3], Draw.PaintColor);
        play.Do("tap " + Play.At(25, 60));
        // The third tap lands on the existing fill, so the count stays 2: the fill is recoloured
        // and moved to the end of the list, while the other fill keeps colour 0.
        Assert.Equal(2, Fills().Count);
        Assert.Equal(Game._colorList[3], Fills().Last().color);
        Assert.Equal(Game._colorList[0], Fills().First().color);
        Covers(OnScreen(Fills().Last()), 60, 320, 540, 1480);
    }

    [Fact]
    public void UndoReversesTheRecolourThenRemovesTheFillsAndTheModifiedFlagFollows()
    {
        using var play = Editor().Do("tap " + Play.At(25, 60), "tap " + Play.At(60, 60), "click colorToggle(Clone) 1", "tap " + Play.At(25, 60));
        var a = Fills().Last();
        play.Do("click _undoButton");
        Assert.Equal(Game._colorList[0], a.color);
        // Undoing the recolour also restores its place: sibling index 1 puts it back ahead of the
        // second fill, behind the one other child of baseArea.
        Assert.Equal(1, a.transform.GetSiblingIndex());
        Assert.True(Game.IsModifiedAfterManualSave);
        play.Do("click _undoButton", "click _undoButton");
        Assert.Empty(Fills());
        play.Do("click _undoButton");
        // The last undo click must clear the modified flag, which stayed true while undone steps
        // left fills in the picture.
        Assert.False(Game.IsModifiedAfterManualSave);
    }

    [Fact]
    public void DeleteAllNoKeepsEverythingYesRemovesFillsStrokesStampsBaseAndUndo()
    {
        // The brush button is clicked twice because the first click opens its options dialog, in
        // which a drag draws nothing; the same holds for the eraser and stamp tools below.
        using var play = Editor().Do("tap " + Play.At(25, 60), "click _Brush_Button", "click _Brush_Button", "drag " + Play.At(60, 20) + " " + Play.At(60, 90),
            "click _Stamp_Button", "click stampSubToggle01", "tap " + Play.At(80, 60));
        // A base texture is set directly so that the Yes branch can be seen to clear it.
        Play.Find<RawImage>("baseArea").texture = new Texture2D(10, 12);
        play.Do("click _deleteAllButton", "click _DA_BtnNO");
        // One fill, one stroke and one stamp give three undo entries, and choosing No in the
        // dialog must leave all of them.
        Assert.Equal((1, 1, 1, 3), (Fills().Count, Lines().Count, Stamps().Count, Draw.UndoManager.undoTypeList.Count));
        play.Do("click _deleteAllButton");
        Assert.True(Play.Find("_DeleteAllOptionsDialog").activeSelf);
        play.Do("click _DA_BtnYES");
        Assert.False(Play.Find("_DeleteAllOptionsDialog").activeSelf);
        // After Yes only one child is left under baseArea and one under stampsContainerEditor, so
        // every fill, stroke and stamp is gone.
        Assert.Equal(1, Play.Find("baseArea").transform.childCount);
        Assert.Equal(1, Play.Find("stampsContainerEditor").transform.childCount);
        Assert.Empty(Draw.UndoManager.undoTypeList);
        Assert.Null(Play.Find<RawImage>("baseArea").texture);
    }

    [Fact]
    public void TutorialShowsByTheFlagBlocksDrawingAndItsToggleStoresTheChoice()
    {
        // The tutorial is left open here, so the tap must not fill.
        using var play = new Play().Do("new test", "tap " + Play.At(25, 60));
        Assert.True(Play.Find("TutorialWindow").activeSelf);
        Assert.False(Game.CG_ToolsArea.interactable);
        Assert.Empty(Fills());
        play.Do("click tutorialToggle", "click tutorialClose", "tap " + Play.At(25, 60));
        Assert.Single(Fills());
        // Ticking the tutorial toggle stores false under ShowTutorial, so the next new picture
        // opens without the tutorial.
        Assert.False(ObscuredPrefs.GetBool("ShowTutorial", true));
        play.Do("new test");
        Assert.False(Play.Find("TutorialWindow").activeSelf);
    }

    [Fact]
    public void EscapeClosesTheTutorialAndOpenDialogs()
    {
        using var play = new Play().Do("new test", "key Escape");
        Assert.False(Play.Find("TutorialWindow").activeSelf);
        play.Do("click _Brush_Button");
        Assert.True(Play.Find("_BrushOptionsDialog").activeSelf);
        play.Do("key Escape", "click _deleteAllButton");
        Assert.False(Play.Find("_BrushOptionsDialog").activeSelf);
        Assert.True(Play.Find("_DeleteAllOptionsDialog").activeSelf);
        play.Do("key Escape");
        Assert.False(Play.Find("_DeleteAllOptionsDialog").activeSelf);
        // After Escape has closed every window, the main panel must accept input again.
        Assert.True(Game.CG_MainPanel.interactable);
    }

    [Fact]
    public void BrushDialogSizeStrokeAndDot()
    {
        using var play = Editor().Do("click _Brush_Button", "drag " + Play.At(10, 10) + " " + Play.At(40, 100));
        Assert.True(Play.Find("_BrushOptionsDialog").activeSelf);
        Assert.Empty(Lines());
        // brushWidthToggle3 sets the 20-pixel width; the second button click closes the dialog so
        // the drag draws.
        play.Do("click brushWidthToggle3", "click _Brush_Button", "drag " + Play.At(10, 10) + " " + Play.At(40, 100));
        Assert.False(Play.Find("_BrushOptionsDialog").activeSelf);
        var line = Lines().Single();
        Assert.Equal((Game._colorList[0], 20f), (line.color, line.lineWidth));
        Assert.Equal(Point(10, 10), line.points2[0]);
        // A drag from Point(10, 10) to Point(40, 100) must give a stroke that starts at its first
        // point and has more than two points.
        Assert.True(line.points2.Count > 2);
        play.Do("tap " + Play.At(30, 30));
        var dot = Lines().Last();
        // A tap draws a dot: a two-point line with the dotLine texture and the dotCap end cap at
        // the brush width.
        Assert.Equal((2, "dotLine", "dotCap", 20f), (dot.points2.Count, dot.texture.name, dot.endCap, dot.lineWidth));
        Assert.Equal(Point(30, 30), dot.points2[0]);
    }

    [Fact]
    public void EraserDrawsWhiteAtTheEraserWidth()
    {
        using var play = Editor().Do("click _Eraser_Button", "click eraserWidthToggle2", "click _Eraser_Button",
            "drag " + Play.At(10, 10) + " " + Play.At(40, 100), "tap " + Play.At(30, 30));
        // Both the eraser stroke and the eraser dot are white at 12 pixels, the width chosen by
        // eraserWidthToggle2.
        Assert.All(new[] { Lines().First(), Lines().Last() }, l => Assert.Equal((Color.white, 12f), (l.color, l.lineWidth)));
    }

    [Fact]
    public void StampsArePickedSizedPlacedDeletedAndMovedWithUndo()
    {
        using var play = Editor().Do("click _Stamp_Button", "click stampSubToggle03");
        var toggles = Play.Find("stampList").GetComponentsInChildren<StampToggleHelper>();
        Assert.Equal(new[] { "stamp01", "stamp02", "stamp03", "stamp04" }, toggles.Select(t => t._stampImage.sprite.name));
        // Choosing a size with stampSubToggle03 closes the size dialog; clicking a chosen stamp
        // button again reopens it.
        Assert.False(Play.Find("_StampSubOptionsDialog").activeSelf);
        play.Do("click stampButton(Clone) 2");
        Assert.True(Play.Find("_StampSubOptionsDialog").activeSelf);
        play.Do("click stampSubToggle02", "tap " + Play.At(25, 60));
        var stamp = Stamps().Single();
        Assert.Equal("stamp03", stamp.sprite.name);
        Assert.Equal(0.75f, stamp.transform.localScale.x);
        // stampSubToggle02 scales the stamp to 0.75, and the stamp is centred on the tapped mask
        // pixel.
        Assert.Equal(Point(25, 60), OnScreen(stamp).center);

        // Dragging a stamp to (960, 1580) deactivates it; the undo below must make the same object
        // active again at its old place.
        play.Do("drag " + Play.At(25, 60) + " 960 1580");
        Assert.False(stamp.gameObject.activeSelf);
        play.Do("click _undoButton");
        Assert.Equal(Stamps().Single(), stamp);
        Assert.Equal(Point(25, 60), OnScreen(stamp).center);

        play.Do("drag " + Play.At(25, 60) + " " + Play.At(60, 30));
        Assert.Equal(Point(60, 30), OnScreen(stamp).center);
        play.Do("click _undoButton");
        Assert.Equal(Point(25, 60), OnScreen(stamp).center);

        play.Do("pinch 540 900 10", "tap 300 900");
        // After the zoom, the 75 × 75 box is centred on the tap: 262.5 + 37.5 = 300 and 862.5 +
        // 37.5 = 900.
        Assert.Equal(new Rect(262.5f, 862.5f, 75, 75), OnScreen(Stamps().Last()));
    }

    [Fact]
    public void OneUndoPutsAMovedStampBackAndTheNextRemovesTheLastStampPlaced()
    {
        using var play = Editor().Do("click _Stamp_Button", "click stampSubToggle03",
            "tap " + Play.At(20, 30), "tap " + Play.At(40, 60), "tap " + Play.At(60, 90), "drag " + Play.At(40, 60) + " " + Play.At(80, 20));
        var moved = Stamps()[1];
        // The first undo returns the moved middle stamp to Point(40, 60); the second removes the
        // stamp placed last at Point(60, 90), so the moved one stays among the two left.
        play.Do("click _undoButton");
        Assert.Equal(Point(40, 60), OnScreen(moved).center);
        play.Do("click _undoButton");
        Assert.Equal(2, Stamps().Count);
        Assert.Contains(moved, Stamps());
    }

    [Fact]
    public void PinchZoomsWithinLimitsAndAFillModeDragPans()
    {
        using var play = Editor().Do("pinch 540 900 2");
        var zoom = Play.Find<RectTransform>("ZoomDragHelper");
        Assert.Equal(2, zoom.localScale.x, 3);
        // A drag of (−200, −200) at zoom 2 pans the helper by exactly that much.
        play.Do("drag 540 900 340 700");
        Assert.Equal(new Vector2(-200, -200), zoom.GetPosition());
        play.Do("drag 340 700 840 1200");
        // The drag back of +500 on each axis would end at (300, 300), but the position stops at
        // zero.
        Assert.Equal(Vector2.zero, zoom.GetPosition());
        play.Do("pinch 540 900 4");
        // Starting from 2, a factor of 4 would give 8, yet the scale stops at 5; a factor of 0.1
        // would give 0.5, yet it stops at 1.
        Assert.Equal(5, zoom.localScale.x);
        play.Do("pinch 540 900 0.1");
        Assert.Equal(1, zoom.localScale.x);
    }

    [Fact]
    public void OnePixelRegionFillsItsColumnAndAStrokeEndingOffThePictureEnds()
    {
        using var play = Editor().Do("tap " + Play.At(71, 60));
        var fill = Fills().Single();
        // A region one mask pixel wide gives a 1 × 116 texture, and Point(71, y) has x = 755, so
        // the fill must cover the column 750..760.
        Assert.Equal((1, 116), (fill.sprite.texture.width, fill.sprite.texture.height));
        Covers(OnScreen(fill), 750, 320, 760, 1480);

        // The first stroke ends below the picture at y = 150, under its bottom edge of 305; the
        // next drag must start a new line rather than extend the first.
        play.Do("click _Brush_Button", "click _Brush_Button", "drag " + Play.At(25, 60) + " 540 150", "drag " + Play.At(25, 60) + " " + Play.At(40, 90));
        Assert.Equal(2, Lines().Count);
        Assert.True(Lines().Last().points2.Count > 2);
    }

    [Fact]
    public void TheFillSpriteOfARoundRegionHoldsEveryFilledPixelAndAnIsolatedPixelFillsInBothEditors()
    {
        using var play = new Play();
        var mask = new Texture2D(100, 120);
        for (int y = 0; y < 120; y++)
            for (int x = 0; x < 100; x++)
                mask.SetPixel(x, y, Mathf.Abs(x - 50) + Mathf.Abs(y - 60) < 30 || (x == 10 && y == 10) ? Color.clear : Color.black);
        // The PNG is written under the Resources folder of play.Assets, where the stub
        // Resources.Load looks for it.
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(play.Assets, "Resources", "_masks", "diamond.png"), mask.EncodeToPNG());
        var sizes = new[] { (59, 59), (1, 1) };
        play.Do("new diamond", "click tutorialClose", "tap " + Play.At(50, 60), "tap " + Play.At(10, 10));
        Assert.Equal(sizes, Fills().Select(f => (f.sprite.texture.width, f.sprite.texture.height)));
        // The same mask is opened in the legacy editor scene, whose fills are found as Images with
        // a sprite rather than by name.
        play.Do("new _masks/diamond LegacyEditorScene", "tap " + Play.At(50, 60), "tap " + Play.At(10, 10));
        var legacyFills = Play.Find("baseArea").GetComponentsInChildren<Image>().Where(i => i.sprite != null);
        Assert.Equal(sizes, legacyFills.Select(f => (f.sprite.texture.width, f.sprite.texture.height)));
    }
}
