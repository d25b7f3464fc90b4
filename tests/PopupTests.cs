using UnityEngine;
using Xunit;

public class PopupTests
{
    [Fact]
    public void J26_DismissedPopupTellsListenersClosedThenIsGoneAtTheEndOfTheFrame()
    {
        using var play = new Play();
        var popup = new GameObject("popup").AddComponent<BaseAndroidPopup>();
        AndroidDialogResult? result = null;
        popup.ActionComplete += r => result = r;
        popup.onDismissed("");
        Assert.Equal(AndroidDialogResult.CLOSED, result);
        Assert.True(popup != null);
        play.Host.Wait(Host.FrameTime);
        Assert.True(popup == null);
    }
}
