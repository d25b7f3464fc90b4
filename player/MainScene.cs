// The MainScene builder: the gallery of saved pictures (each a RawImage whose galleryStampLoader child
// rebuilds its stamps), the layout saver on the canvas, and the device-info logger. The picture chooser
// is not in this code; the player's `new` and `open` commands stand for it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The placeholder stamp sprites; both the main and the editor scenes list these, in this order.</summary>
    public static List<Sprite> StampSprites() =>
        Enumerable.Range(1, 4).Select(i => BlankSprite("stamp0" + i)).ToList();

    const float ThumbWidth = 250, ThumbHeight = 300;

    public static void BuildMain()
    {
        var lists = new GameObject("commonListsHelper").AddComponent<commonListsHelper>();
        lists._stampSpriteList = StampSprites();

        var canvas = RootCanvas("Canvas");
        Image("Title", canvas.transform, 40, Screen.height - 200, Screen.width - 80, 160, Color.white);
        var layout = canvas.gameObject.AddComponent<saveLoadRectTr>();
        layout.canvas = canvas;
        Button("SaveLayoutButton", canvas.transform, Screen.width - 160, 40, onClick: layout.saveSceneData);

        // saveLoadRectTr matches RectTransforms by hierarchy order, so the thumbnails, whose count
        // changes with every save, are on a canvas of their own.
        var gallery = RootCanvas("GalleryCanvas");
        var template = Image("stampToClone", gallery.transform, 0, 0, 100, 100, Color.white);
        template.gameObject.SetActive(false);
        string[] files = ES2.GetFiles(Application.persistentDataPath + "/Gallery/").Where(f => f.EndsWith(".png")).ToArray();
        for (int i = 0; i < files.Length; i++)
        {
            float x = 16 + i % 4 * (ThumbWidth + 16), y = Screen.height - 250 - (i / 4 + 1) * (ThumbHeight + 16);
            var thumb = Rect(files[i], gallery.transform, x, y, ThumbWidth, ThumbHeight).With<RawImage>();
            thumb.texture = ES2.LoadImage(Application.persistentDataPath + "/Gallery/" + files[i]);
            var loader = Fill("stamps", thumb.transform).With<galleryStampLoader>();
            loader.menuManager = lists;
            loader.stampToClone = template.gameObject;
        }

        new GameObject("systemInfoHelper").AddComponent<systemInfoHelper>();
        new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
    }
}
