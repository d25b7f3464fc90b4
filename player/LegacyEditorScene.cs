// The LegacyEditorScene builder: the older editor (_drawManager, _editorMenuManager and their helpers).
// Picture area per the layout convention; tools and palette below it, dialogs above it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public static partial class Scenes
{
    public static void BuildLegacyEditor()
    {
        Systems();
        var canvas = RootCanvas("Canvas");
        var root = canvas.transform;

        // ---- the picture: limits, zoom helper, base (fills and strokes go here) and mask in front ----
        var limits = Rect("drawAreaLimits", root, (Screen.width - 1000) / 2f, 300, 1000, 1200);
        var zoom = Fill("ZoomDragHelper", limits);
        var baseArea = Fill("baseArea", zoom);
        baseArea.With<RawImage>();
        var template = Image(Fill("imageToClone", baseArea), Color.white);
        template.gameObject.SetActive(false);
        var maskArea = Fill("maskArea", zoom);
        maskArea.With<RawImage>().raycastTarget = false;

        // ---- lists and managers ----
        var lists = new GameObject("menuManagerEditor").AddComponent<commonListsHelper>();
        lists._colorList = new List<Color> { Color.red, Color.green, Color.blue, Color.yellow,
            new Color(1, 0.5f, 0), new Color(0.5f, 0, 1), new Color(0.6f, 0.3f, 0.1f), Color.black };
        lists._colorList2 = new List<Color>(lists._colorList) { new Color(1, 0.6f, 0.8f), new Color(0, 1, 1),
            new Color(0.5f, 0.5f, 0.5f), new Color(0, 0.4f, 0) };
        lists._stampSpriteList = StampSprites();

        var draw = new GameObject("_drawManager").AddComponent<_drawManager>();
        var menu = new GameObject("_editorMenuManager").AddComponent<_editorMenuManager>();
        var escape = new GameObject("_editorSceneEscapeKeyHelper").AddComponent<_editorSceneEscapeKeyHelper>();
        draw.menuManagerEditor = lists;
        draw.editorMenuManager = menu;
        draw.gameMode = _drawManager.Mode.FILL;
        draw.LineDataList = new List<_drawManager._LineData>
        {
            new _drawManager._LineData { lineType = LineType.Continuous, joins = Joins.Weld, EndCapType = EndCap.None,
                LineTexture = Blank("brushLine", 64, 16), TextureScale = 1, minPixelMove = 3 },
            // The stamp brush: a Points line drawn with the chosen stamp texture.
            new _drawManager._LineData { lineType = LineType.Points, joins = Joins.None, EndCapType = EndCap.None, TextureScale = 1, minPixelMove = 3 },
            // The dot left by a tap. A Points line: OnFingerUp swaps the stamp texture for this preset's
            // texture because createLine reads the stamp texture for Points lines, and a stamp-brush tap
            // then leaves the chosen stamp.
            new _drawManager._LineData { lineType = LineType.Points, joins = Joins.None, EndCapType = EndCap.None,
                LineTexture = Blank("dot", 32, 32), TextureScale = 1, minPixelMove = 3 },
        };
        draw.BrushLineSizeData = new[] { 8, 16, 32, 48 };
        draw.StampLineSizeData = new[] { 40, 60, 80, 100 };
        draw.vectorLineCanvas = canvas;
        draw.drawAreaLimits = limits;
        draw.baseArea = baseArea;
        draw.maskArea = maskArea;
        draw.zoomDragHelper = zoom;
        draw.imageToClone = template.gameObject;
        draw.maxZoomLevel = 5;
        menu.drawManager = draw;

        // ---- tool bar below the picture: four tools in one group, undo, delete all, share ----
        var bar = Rect("Toolbar", root, limits.anchoredPosition.x, 160, 1000, 120);
        var tools = Group(bar, "ToolGroup");
        Toggle Tool(string name, int i, _drawManager.Mode mode)
        {
            var toggle = Toggle(name, bar, i * 146, 0, tools, mode == _drawManager.Mode.FILL);
            var helper = toggle.gameObject.AddComponent<_drawToolToggleHelper>();
            helper.drawManager = draw;
            helper.menuManagerEditor = lists;
            helper.mode = mode;
            return toggle;
        }
        menu._FF_Button = Tool("FillToggle", 0, _drawManager.Mode.FILL);
        menu._Brush_Button = Tool("BrushToggle", 1, _drawManager.Mode.BRUSH);
        menu._Stamp_Button = Tool("StampToggle", 2, _drawManager.Mode.CUSTOMBRUSH);
        menu._Eraser_Button = Tool("EraserToggle", 3, _drawManager.Mode.ERASER);
        Button("UndoButton", bar, 4 * 146, 0, onClick: draw.setUndoOnce);
        menu._deleteAllButton = Button("DeleteAllButton", bar, 5 * 146, 0);
        menu._shareButton = Button("ShareButton", bar, 6 * 146, 0);
        Button("HideDialogsButton", root, Screen.width - 130, Screen.height - 130, onClick: menu.forceHideAllOpen);

        // ---- palette: one swatch a _colorList2 entry, its sibling index picking the colour ----
        var palette = Rect("Palette", root, limits.anchoredPosition.x, 30, 1000, 100);
        var swatches = palette.With<ToggleGroup>();
        palette.With<HorizontalLayoutGroup>().spacing = 8;
        for (int i = 0; i < lists._colorList2.Count; i++)
        {
            var swatch = Toggle("Swatch" + (i + 1), palette, i * 84, 0, swatches, i == 0, 76, 100);
            var helper = swatch.gameObject.AddComponent<_colorToggleHelper>();
            helper._colorImage = Image("Colour", swatch.transform, 8, 8, 60, 84, Color.white);
            helper.drawManager = draw;
            helper.menuManagerEditor = lists;
        }

        // ---- dialogs above the picture, closed at start (the manager's flags start off) ----
        GameObject Dialog(string name, float y)
        {
            var d = Image(name, root, limits.anchoredPosition.x, y, 1000, 180, new Color(0.9f, 0.9f, 0.9f)).gameObject;
            d.SetActive(false);
            return d;
        }
        void Close(string name, GameObject dialog, System.Action after = null) =>
            Button(name, dialog.transform, 860, 30, onClick: () => { menu.forceHideDialog(dialog); after?.Invoke(); });
        Toggle[] Sizes(string name, GameObject dialog)
        {
            var group = Group(dialog.transform, name + "Group");
            var sizes = new Toggle[4];
            for (int i = 0; i < 4; i++) sizes[i] = Toggle(name + (i + 1), dialog.transform, 20 + i * 140, 30, group, i == 0);
            return sizes;
        }

        menu._BrushOptionsDialog = Dialog("BrushOptionsDialog", 1720);
        var brush = Sizes("brushSize", menu._BrushOptionsDialog);
        (menu._brushSize01, menu._brushSize02, menu._brushSize03, menu._brushSize04) = (brush[0], brush[1], brush[2], brush[3]);
        Close("BrushClose", menu._BrushOptionsDialog);

        menu._EraserOptionsDialog = Dialog("EraserOptionsDialog", 1720);
        var eraser = Sizes("eraserSize", menu._EraserOptionsDialog);
        (menu._eraserSize01, menu._eraserSize02, menu._eraserSize03, menu._eraserSize04) = (eraser[0], eraser[1], eraser[2], eraser[3]);
        Close("EraserClose", menu._EraserOptionsDialog);

        // The stamp size toggles each show the chosen stamp.
        menu._StampSubOptionsDialog = Dialog("StampSubOptionsDialog", 1720);
        var stamp = Sizes("stampSize", menu._StampSubOptionsDialog);
        (menu._stampSize01, menu._stampSize02, menu._stampSize03, menu._stampSize04) = (stamp[0], stamp[1], stamp[2], stamp[3]);
        var previews = new Image[4];
        for (int i = 0; i < 4; i++)
        {
            previews[i] = Image("subStamp" + (i + 1), stamp[i].transform, 10, 10, 100, 100, Color.white);
            previews[i].sprite = lists._stampSpriteList[0];
        }
        (menu._subStamp01, menu._subStamp02, menu._subStamp03, menu._subStamp04) = (previews[0], previews[1], previews[2], previews[3]);
        Close("StampSubClose", menu._StampSubOptionsDialog);

        // The stamp picker: it stays open until another tool is picked, so it has no close button.
        menu._StampOptionsDialog = Dialog("StampOptionsDialog", 1520);
        for (int i = 0; i < lists._stampSpriteList.Count; i++)
        {
            var sprite = lists._stampSpriteList[i];
            var button = Button("stampButton" + (i + 1), menu._StampOptionsDialog.transform, 20 + i * 140, 30);
            var image = button.GetComponent<Image>();
            image.sprite = sprite;
            button.onClick.AddListener(() =>
            {
                menu.implementStampSelect(image);
                draw.setStampTexture(sprite.texture);
            });
        }

        var deleteAll = menu._DeleteAllOptionsDialog = Dialog("DeleteAllOptionsDialog", 1520);
        Button("Yes", deleteAll.transform, 20, 30, onClick: () =>
        {
            draw.deleteAll();
            menu.restoreGameMode();
            menu.forceHideDialog(deleteAll);
            draw.resetDialogMode();
        });
        Button("No", deleteAll.transform, 160, 30, onClick: () =>
        {
            menu.restoreGameMode();
            menu.forceHideDialog(deleteAll);
            draw.resetDialogMode();
        });

        // Nothing in the code calls setActiveDialog, so the Escape helper acts only on what the scene
        // hands it: the share dialog when it opens.
        menu._ShareOptionsDialog = Dialog("ShareOptionsDialog", 1520);
        menu._shareButton.onClick.AddListener(() => escape.setActiveDialog(menu._ShareOptionsDialog));
        Close("ShareClose", menu._ShareOptionsDialog, draw.resetDialogMode);
    }
}
