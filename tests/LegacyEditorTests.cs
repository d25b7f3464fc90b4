/*
 * Drives the legacy editor scene through Play.Do commands. The checks cover what lands under
 * baseArea, what the _drawManager reports, and which option dialogs are open. Drawn and LastLine
 * read the result after each step: fills are Image children, and strokes carry a VectorObject2D
 * whose vectorLine holds width, colour, texture and points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using Xunit;

public class LegacyEditorTests
{
    /// <summary>
    /// A command that opens the test mask in the legacy editor scene; every test starts with it.
    /// </summary>
    const string New = "new _masks/test LegacyEditorScene";

    static _drawManager Draw => Play.Find<_drawManager>("_drawManager");
    static bool Open(string dialog) => Play.Find(dialog).activeSelf;

    /// <summary>What the picture holds: fills and strokes under baseArea, the template left out.</summary>
    static List<GameObject> Drawn() =>
        Play.Find("baseArea").transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name != "imageToClone").ToList();
    /// <summary>
    /// Takes the newest child under baseArea, so it is only meaningful right after a stroke, eraser
    /// or stamp has been drawn.
    /// </summary>
    static VectorLine LastLine() => Drawn().Last().GetComponent<VectorObject2D>().vectorLine;

    [Fact]
    public void FillBrushEraserStampBrushSwatchAndToolToggle()
    {
        using var play = new Play();
        // Tapping region A with the default red gives one fill whose sprite is cropped to that
        // region, 48 pixels wide.
        play.Do(New, "tap " + Play.At(25, 60));
        var fill = Drawn().Single().GetComponent<Image>();
        Assert.Equal(Color.red, fill.color);
        Assert.Equal(48, fill.sprite.texture.width);

        play.Do("click Swatch3", "click BrushToggle", "click brushSize3", "drag " + Play.At(10, 20) + " " + Play.At(30, 40));
        Assert.Equal(Color.blue, Draw.paintColor);
        // Brush size 3 is expected to give a 32-unit wide blue line, and the swatch sets
        // paintColor before the stroke is drawn.
        Assert.Equal((32f, Color.blue), (LastLine().lineWidth, LastLine().color));
        Assert.True(LastLine().points2.Count > 2);

        play.Do("click EraserToggle", "click eraserSize2", "drag " + Play.At(10, 50) + " " + Play.At(30, 50));
        // The eraser draws a white line rather than removing objects, which is why the count below
        // includes it.
        Assert.Equal((16f, Color.white), (LastLine().lineWidth, LastLine().color));

        play.Do("click StampToggle", "click stampButton2", "click stampSize4", "drag " + Play.At(20, 80) + " " + Play.At(30, 90));
        Assert.Equal(_drawManager.Mode.CUSTOMBRUSH, Draw.gameMode);
        Assert.Equal("stamp02", LastLine().texture.name);
        Assert.Equal(100f, LastLine().lineWidth);
        // Fill, brush stroke, eraser stroke and stamp are 4 objects.
        Assert.Equal(4, Drawn().Count);

        play.Do("click ShareButton");
        // The Share dialog puts the manager in dialog mode, and picking a tool leaves it again.
        Assert.True(Draw.isDialogMode);
        play.Do("click FillToggle");
        Assert.False(Draw.isDialogMode);
        Assert.Equal(_drawManager.Mode.FILL, Draw.gameMode);
    }

    [Fact]
    public void DialogsDeleteAllShareUndoEscapeZoomAndPan()
    {
        using var play = new Play();
        play.Do(New, "click BrushToggle");
        Assert.True(Open("BrushOptionsDialog"));
        play.Do("click BrushClose");
        Assert.False(Open("BrushOptionsDialog"));
        play.Do("click EraserToggle", "click HideDialogsButton");
        Assert.False(Open("EraserOptionsDialog"));

        play.Do("click StampToggle", "click stampButton3");
        Assert.True(Open("StampOptionsDialog") && Open("StampSubOptionsDialog"));
        Assert.Equal("stamp03", Play.Find<Image>("subStamp1").sprite.name);
        Assert.Equal("stamp03", Draw._currentStampTexture.name);

        // Picking a tool closes both stamp dialogs. The two strokes give two lines, and Undo
        // removes only the last one.
        play.Do("click BrushToggle", "drag " + Play.At(10, 20) + " " + Play.At(30, 40), "drag " + Play.At(10, 60) + " " + Play.At(30, 60));
        Assert.False(Open("StampOptionsDialog") || Open("StampSubOptionsDialog"));
        play.Do("click UndoButton");
        Assert.Single(Drawn());

        play.Do("click DeleteAllButton");
        Assert.True(Open("DeleteAllOptionsDialog"));
        // While the Delete All dialog is open the mode is NONE, so taps do nothing. No restores
        // the previous BRUSH mode and keeps the drawing.
        Assert.Equal(_drawManager.Mode.NONE, Draw.gameMode);
        play.Do("click No");
        Assert.Equal(_drawManager.Mode.BRUSH, Draw.gameMode);
        Assert.Single(Drawn());
        play.Do("click DeleteAllButton", "click Yes");
        Assert.False(Open("DeleteAllOptionsDialog"));
        Assert.Equal(_drawManager.Mode.BRUSH, Draw.gameMode);
        Assert.Empty(Drawn());

        play.Do("click ShareButton");
        Assert.True(Open("ShareOptionsDialog"));
        // Escape closes the Share dialog and also clears isDialogMode.
        play.Do("key Escape");
        Assert.False(Open("ShareOptionsDialog"));
        Assert.False(Draw.isDialogMode);

        play.Do("click FillToggle", "pinch " + Play.At(50, 60) + " 2");
        var zoom = (RectTransform)Play.Find("ZoomDragHelper").transform;
        Assert.Equal(2f, zoom.localScale.x, 2);
        play.Do("drag 700 900 400 900");
        // The pan starts at 40, and a 300-pixel drag left moves it to -260.
        Assert.Equal(-260f, zoom.position.x, 0);
        play.Do("drag 400 900 900 900");
        // A 500-pixel drag right would reach 240, but the test expects the position to stop at 40.
        Assert.Equal(40f, zoom.position.x, 0);
    }

    [Fact]
    public void ATapFillsAfterDeleteAllNoYesEscapeAndShareClose()
    {
        using var play = new Play();
        // After No the drawing is kept, and the tap adds one fill.
        play.Do(New, "click DeleteAllButton", "click No", "tap " + Play.At(25, 60));
        Assert.Single(Drawn());
        // Yes removes the earlier fill, so the tap that follows leaves exactly one.
        play.Do("click DeleteAllButton", "click Yes", "tap " + Play.At(25, 60));
        Assert.Single(Drawn());
        play.Do("click ShareButton", "click ShareClose", "tap " + Play.At(60, 60));
        Assert.Equal(2, Drawn().Count);
        // Escape out of the Delete All dialog must also restore a mode in which a tap fills,
        // giving a third fill.
        play.Do("click DeleteAllButton", "key Escape", "tap " + Play.At(85, 60));
        Assert.Equal(3, Drawn().Count);
    }

    [Fact]
    public void AnUndoAfterATapOnTheLineArtUndoesTheLastFill()
    {
        using var play = new Play();
        // The tap at (50, 60) lands on line art and adds nothing, so Undo removes the single fill
        // and leaves the picture empty.
        play.Do(New, "tap " + Play.At(25, 60), "tap " + Play.At(50, 60), "click UndoButton");
        Assert.Empty(Drawn());
    }

    [Fact]
    public void StrokeEndingOffThePictureEndsAndTheNextStrokeDraws()
    {
        using var play = new Play();
        // The first stroke is dragged to (1060, 900), past the picture's edge. The second stroke
        // must start a new line instead of continuing the first.
        play.Do(New, "click BrushToggle", "drag " + Play.At(50, 60) + " 1060 900", "drag " + Play.At(10, 20) + " " + Play.At(30, 40));
        Assert.Equal(2, Drawn().Count);
        // The second line's first point is where its own drag began.
        Assert.Equal(new Vector2(145, 505), LastLine().points2[0]);
    }

    [Fact]
    public void FillOfTheOnePixelRegionGivesAOnePixelWideSprite()
    {
        using var play = new Play();
        // Region (71, 60) is a one-pixel-wide strip, and the fill sprite keeps that width rather
        // than collapsing to zero.
        play.Do(New, "tap " + Play.At(71, 60));
        var fill = Drawn().Single().GetComponent<Image>();
        Assert.Equal((1, 116), (fill.sprite.texture.width, fill.sprite.texture.height));
    }
}
