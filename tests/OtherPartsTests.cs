/*
 * Covers the remaining pieces: how baseAreaClickManager turns pointer input on the picture into
 * tap, down, up, drag and multi-drag events; the log written when a fill is pressed; and how
 * BaseAndroidPopup reports a dismissal. Play and its Host drive touches and frame time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class OtherPartsTests
{
    [Fact]
    public void PointerEventsOnThePictureAreaBecomeTapDownUpDragAndMultiDragEvents()
    {
        using var play = new Play().Do("new test", "click tutorialClose");
        var events = new List<string>();
        baseAreaClickManager.OnFingerDownDelegate down = p => events.Add("down");
        baseAreaClickManager.OnFingerUpDelegate up = p => events.Add("up");
        baseAreaClickManager.OnFingerTapDelegate tap = p => events.Add("tap");
        baseAreaClickManager.OnFingerDragDelegate drag = d => events.Add("drag");
        baseAreaClickManager.OnFingerMultiDragDelegate multi = d => events.Add("multi");
        // These are static events, so the handlers are removed in finally; otherwise they would
        // keep collecting into this list in later tests.
        baseAreaClickManager.OnFingerDown += down;
        baseAreaClickManager.OnFingerUp += up;
        baseAreaClickManager.OnFingerTap += tap;
        baseAreaClickManager.OnFingerDrag += drag;
        baseAreaClickManager.OnFingerMultiDrag += multi;
        try
        {
            play.Do("tap 550 900");
            // A quick press and release gives down, then tap, then up.
            Assert.Equal(new[] { "down", "tap", "up" }, events);

            events.Clear();
            Input.SetTouches(new Vector2(550, 900));
            // Held for 0.7 s the touch is no longer a tap, so only down and up follow.
            play.Host.Wait(0.7f);
            Input.SetTouches();
            play.Host.Wait(0.1f);
            Assert.Equal(new[] { "down", "up" }, events);

            events.Clear();
            play.Do("drag 550 700 550 740");
            // A 40-pixel move stays below the drag threshold and raises no drag, while the
            // 160-pixel move below does.
            Assert.DoesNotContain("drag", events);
            play.Do("drag 550 700 550 860");
            Assert.Contains("drag", events);
            Assert.DoesNotContain("multi", events);

            events.Clear();
            play.Do("pinch 550 900 3");
            Assert.Contains("multi", events);
            // Two fingers raise only the multi-drag event, never the single drag.
            Assert.DoesNotContain("drag", events);
        }
        finally
        {
            baseAreaClickManager.OnFingerDown -= down;
            baseAreaClickManager.OnFingerUp -= up;
            baseAreaClickManager.OnFingerTap -= tap;
            baseAreaClickManager.OnFingerDrag -= drag;
            baseAreaClickManager.OnFingerMultiDrag -= multi;
        }
    }

    [Fact]
    public void APointerDownOnAFillLogsTheFillTexturePixelUnderIt()
    {
        using var play = new Play().Do("new test", "click tutorialClose", "tap " + Play.At(25, 60));
        // Clearing the log after the first fill leaves only the messages from the second tap on
        // that fill.
        play.Log.Clear();
        play.Do("tap " + Play.At(25, 60));
        Assert.Contains("fillObject_1 clicked.", play.Log);
        // The logged colour is white, the pixel of the fill texture under the tap rather than the
        // paint colour.
        Assert.Contains("HitColor: RGBA(1.000, 1.000, 1.000, 1.000)", play.Log);
    }

    [Fact]
    public void DismissedPopupTellsListenersClosedThenIsGoneAtTheEndOfTheFrame()
    {
        using var play = new Play();
        var popup = new GameObject("popup").AddComponent<BaseAndroidPopup>();
        AndroidDialogResult? result = null;
        popup.ActionComplete += r => result = r;
        popup.onDismissed("");
        // The result is delivered at once as CLOSED, while the object still exists.
        Assert.Equal(AndroidDialogResult.CLOSED, result);
        Assert.True(popup != null);
        play.Host.Wait(Host.FrameTime);
        // Unity's overloaded == reports the popup as null once it is destroyed, which happens by
        // the end of the frame.
        Assert.True(popup == null);
    }
}
