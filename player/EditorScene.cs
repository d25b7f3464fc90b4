// The EditorScene builder: MainGameManager, DrawManager and UndoManager with everything the scene holds
// for them (picture area, templates, tools, palette, dialogs, tutorial, render set-up for save and share).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;

public static partial class Scenes
{
    /// <summary>
    /// Fill colour shared by the stamp, brush, eraser, delete-all and share dialogs and by the
    /// signature placeholder.
    /// </summary>
    static readonly Color PanelGrey = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Every object is created before the manager and draw fields are assigned at the end. Some
    /// fields, though, are set as soon as an object exists, such as the UndoManager, the delete
    /// target on the stamp template and the helpers' manager references.
    /// </summary>
    public static void BuildEditor()
    {
        Systems();
        var managerGo = new GameObject("MainGameManager");
        var manager = managerGo.AddComponent<MainGameManager>();
        // Added to the manager's object straight after MainGameManager. Its dialogs array is only
        // filled near the end of this method, once all six dialogs exist.
        var hidden = managerGo.AddComponent<DialogsStartHidden>();
        var drawGo = new GameObject("DrawManager");
        var draw = drawGo.AddComponent<DrawManager>();
        // The UndoManager lives on the DrawManager's own object and is handed to it directly
        // rather than found later.
        draw.UndoManager = drawGo.AddComponent<UndoManager>();
        new GameObject("_ADsManager").AddComponent<_ADsManager>();
        var canvas = RootCanvas("Canvas");

        // ---- picture area: 1000 x 1200 at ((Screen.width - 1000) / 2, 300) ----
        var mainPanel = Fill("MainPanel", canvas.transform);
        // With a 1080-wide screen, x = (1080 - 1000) / 2 = 40, which centres the area. The integer
        // division drops any half pixel, so a 1081-wide screen also gives 40.
        var editorArea = Rect("EditorArea", mainPanel, (Screen.width - 1000) / 2, 300, 1000, 1200);
        // baseArea, maskArea, StampsArea and the signature are all children of this helper, so
        // zooming or dragging it moves them together.
        var zoom = Fill("ZoomDragHelper", editorArea);
        var baseArea = Fill("baseArea", zoom);
        baseArea.With<RawImage>();
        baseArea.With<baseAreaClickManager>();
        // The template stays inactive so it never shows itself. DrawManager receives it as
        // imageToClone.
        var fillTemplate = Rect("imageToClone", baseArea, 0, 0, 100, 100);
        fillTemplate.gameObject.SetActive(false);
        fillTemplate.gameObject.tag = "fillObject";
        fillTemplate.With<Image>();
        fillTemplate.With<fillGameObjectHelper>();
        var maskArea = Fill("maskArea", zoom);
        // With raycasts off, taps on the mask go through to baseArea underneath, which carries
        // baseAreaClickManager. Being the later sibling, the mask still draws over the fills.
        maskArea.With<RawImage>().raycastTarget = false;
        var stampsArea = Fill("StampsArea", zoom);
        var stamps = Fill("stampsContainerEditor", stampsArea);
        // The rectangle runs from 880 to 990 across the 1000-wide picture, so it sits near one
        // edge. It starts hidden and ignores raycasts, and is passed to the manager as
        // signatureObject.
        var signature = Image("signature", zoom, 880, 10, 110, 40, PanelGrey);
        signature.raycastTarget = false;
        signature.gameObject.SetActive(false);

        // One list serves as the stamp template's first sprite and as the manager's
        // _stampSpriteList, so both see the same sprites in the same order.
        var stampSprites = StampSprites();

        // The delete target above the picture: its DropOnly cell (no draw manager)
        // shows only while a stamp is dragged.
        var deleteContainer = Rect("deleteStampContainer", editorArea, 860, 1220, 120, 120);
        // The red trash image starts disabled, so nothing shows until something enables it.
        var deleteImage = Image(Fill("deleteCell", deleteContainer), new Color(1, 0.3f, 0.3f));
        deleteImage.sprite = BlankSprite("trash");
        deleteImage.enabled = false;
        var deleteCell = deleteImage.gameObject.AddComponent<DragAndDropCell>();
        deleteCell.cellType = DragAndDropCell.CellType.DropOnly;
        // empty and full get the same colour, so the cell looks the same whether or not it holds
        // an item.
        deleteCell.empty = deleteCell.full = deleteImage.color;

        var stampTemplate = Rect("stampToClone", stamps, 0, 0, 100, 100);
        // A centred pivot makes a clone's position its middle rather than a corner.
        stampTemplate.pivot = new Vector2(0.5f, 0.5f);
        stampTemplate.gameObject.SetActive(false);
        Image(stampTemplate, Color.white).sprite = stampSprites[0];
        // Each clone carries a reference to the trash target, because the template is built after
        // that target.
        stampTemplate.With<DragAndDropItem>().deleteStampContainer = deleteContainer.gameObject;
        var stampCell = stampTemplate.With<DragAndDropCell>();
        stampCell.cellType = DragAndDropCell.CellType.DragOnly;
        stampCell.drawManager = draw;
        stampCell.empty = stampCell.full = Color.white;

        // ---- tools: tool toggles and the palette below the picture ----
        var tools = Rect("ToolsArea", mainPanel, 0, 0, Screen.width, 300);
        // The four tool toggles share this group at x = 20, 160, 300 and 440, and only the fill
        // toggle starts on.
        var toolGroup = Group(tools, "ToolGroup");
        manager._FF_Button = Toggle("_FF_Button", tools, 20, 160, toolGroup, true);
        manager._Brush_Button = Toggle("_Brush_Button", tools, 160, 160, toolGroup);
        manager._Stamp_Button = Toggle("_Stamp_Button", tools, 300, 160, toolGroup);
        manager._Eraser_Button = Toggle("_Eraser_Button", tools, 440, 160, toolGroup);
        var palette = Rect("palette", tools, 20, 20, 1040, 120);
        palette.With<HorizontalLayoutGroup>().spacing = 10;
        // Only one swatch is built, and it sits at sibling index 0 in the palette.
        // ColorToggleHelper therefore takes _colorList[0], the first red, and that list is
        // assigned further down in this method.
        var colorToggle = Toggle("colorToggle", palette, 0, 0, Group(tools, "ColorGroup"), true);
        // The helper sits on the toggle itself, and GetComponentInParent includes the object
        // itself, so it subscribes to this toggle's own onValueChanged.
        var colorHelper = colorToggle.gameObject.AddComponent<ColorToggleHelper>();
        colorHelper._colorImage = Image("swatch", colorToggle.transform, 10, 10, 100, 100, Color.white);
        colorHelper.mainGameManager = manager;

        // ---- top bar and tool dialogs above the picture ----
        manager._HomeButton = Button("_HomeButton", mainPanel, 20, 1790, 120, 110);
        manager._SaveButton = Button("_SaveButton", mainPanel, 160, 1790, 120, 110);
        manager._undoButton = Button("_undoButton", mainPanel, 300, 1790, 120, 110);
        manager._deleteAllButton = Button("_deleteAllButton", mainPanel, 440, 1790, 120, 110);
        manager._shareButton = Button("_shareButton", mainPanel, 580, 1790, 120, 110);
        // SizeDialog fills the {0} with 1 to 4, giving brushWidthToggle1 to brushWidthToggle4 and
        // brushWidthImage1 to brushWidthImage4.
        manager._BrushOptionsDialog = SizeDialog("_BrushOptionsDialog", mainPanel, 1520, "brushWidthToggle{0}", "brushWidthImage{0}");
        manager._EraserOptionsDialog = SizeDialog("_EraserOptionsDialog", mainPanel, 1520, "eraserWidthToggle{0}", "eraserWidthImage{0}");
        var stampDialog = Image("_StampOptionsDialog", mainPanel, 20, 1520, 460, 120, PanelGrey).rectTransform;
        var stampList = Rect("stampList", stampDialog, 10, 10, 440, 100);
        stampList.With<HorizontalLayoutGroup>().spacing = 10;
        // A single stamp toggle starts on in its own group. It is also stored as
        // manager._stampButton.
        var stampButton = Toggle("stampButton", stampList, 0, 0, Group(stampDialog, "StampGroup"), true, 100, 100);
        var stampHelper = stampButton.gameObject.AddComponent<StampToggleHelper>();
        stampHelper._stampImage = Image("stampImage", stampButton.transform, 10, 10, 80, 80, Color.white);
        stampHelper.mainGameManager = manager;
        manager._StampOptionsDialog = stampDialog.gameObject;
        // The pattern yields stampSubToggle01 to stampSubToggle04 and stampImage01 to
        // stampImage04.
        manager._StampSubOptionsDialog = SizeDialog("_StampSubOptionsDialog", mainPanel, 1650, "stampSubToggle0{0}", "stampImage0{0}");

        // ---- modal dialogs and the tutorial over the tools, outside the panels they disable ----
        var deleteAll = Image("_DeleteAllOptionsDialog", canvas.transform, 140, 20, 800, 260, PanelGrey).rectTransform;
        manager._DA_BtnNO = Button("_DA_BtnNO", deleteAll, 200, 70);
        manager._DA_BtnYES = Button("_DA_BtnYES", deleteAll, 480, 70);
        var share = Image("_ShareOptionsDialog", canvas.transform, 140, 20, 800, 260, PanelGrey).rectTransform;
        // Each iteration's lambda captures its own medium. ShareOther passes an empty medium, and
        // the medium is always set before the snapshot is taken.
        foreach (var (name, medium, x) in new[] { ("ShareFacebook", "facebook", 60), ("ShareTwitter", "twitter", 240), ("ShareOther", "", 420) })
            Button(name, share, x, 70, onClick: () => { manager.setShareMedia(medium); manager.snapShotForShare(); });
        manager._SD_Close = Button("_SD_Close", share, 620, 70);
        var tutorial = Image("TutorialWindow", canvas.transform, 40, 10, 1000, 280, Color.white).rectTransform;
        // A null group leaves this toggle independent of every other toggle.
        manager.tutorialToggle = Toggle("tutorialToggle", tutorial, 40, 80, null);
        manager.tutorialClose = Button("tutorialClose", tutorial, 840, 80);

        // ---- render set-up for save and share ----
        var camera = new GameObject("RenderCamera");
        // The render camera is created inactive, and its Camera component is added later for the
        // manager.
        camera.SetActive(false);
        var renderCanvas = RootCanvas("RenderCanvas");
        // The 500 x 600 RawImage matches the RenderTexture created for the manager. It is half the
        // 1000 x 1200 picture area, so the proportions match.
        var record = Rect("recordByThis", renderCanvas.transform, 0, 0, 500, 600).With<RawImage>();
        record.raycastTarget = false;

        // Four widths and four stamp scales, matching the four toggles each SizeDialog builds.
        manager.BrushLineSizeData = new[] { 6, 12, 20, 32 };
        manager._stampSizeData = new[] { 0.5f, 0.75f, 1f, 1.5f };
        manager._colorList = new List<Color>
        {
            new Color(0.9f, 0.1f, 0.1f), new Color(1, 0.6f, 0), new Color(1, 0.9f, 0.1f), new Color(0.2f, 0.7f, 0.2f),
            new Color(0.1f, 0.6f, 0.9f), new Color(0.2f, 0.2f, 0.8f), new Color(0.6f, 0.2f, 0.7f), new Color(0.5f, 0.3f, 0.1f),
        };
        manager._stampSpriteList = stampSprites;
        manager._colorToggle = colorToggle.gameObject;
        manager._stampButton = stampButton.gameObject;
        manager.deleteStampContainer = deleteContainer.gameObject;
        manager.baseForFillLine = baseArea.gameObject;
        manager.baseForStamps = stamps.gameObject;
        manager._DeleteAllOptionsDialog = deleteAll.gameObject;
        manager._ShareOptionsDialog = share.gameObject;
        manager.CG_MainPanel = mainPanel.With<CanvasGroup>();
        manager.CG_EditorArea = editorArea.With<CanvasGroup>();
        manager.CG_ToolsArea = tools.With<CanvasGroup>();
        manager.CG_StampsArea = stampsArea.With<CanvasGroup>();
        manager.TutorialWindow = tutorial.gameObject;
        manager._renderCamera = camera.AddComponent<Camera>();
        // The third argument is the depth-buffer bit count.
        manager._RT = new RenderTexture(500, 600, 24);
        manager._renderCanvas = renderCanvas;
        manager._recordByThis = record.gameObject;
        manager.signatureObject = signature.gameObject;
        // The tutorial window is not in this list, so it stays visible after DialogsStartHidden
        // hides the six dialogs.
        hidden.dialogs = new[] { manager._BrushOptionsDialog, manager._EraserOptionsDialog, manager._StampOptionsDialog,
            manager._StampSubOptionsDialog, manager._DeleteAllOptionsDialog, manager._ShareOptionsDialog };

        draw.mainGameManager = manager;
        // All three presets use minPixelMove 3. Only the third sets an end cap, mirrored, with its
        // title and texture both named dotCap.
        draw.LineDataList = new List<LineData>
        {
            new LineData { lineType = LineType.Continuous, joins = Joins.Weld, EndCapType = EndCap.None, LineTexture = Blank("brushLine"), TextureScale = 1, minPixelMove = 3 },
            new LineData { lineType = LineType.Points, joins = Joins.None, EndCapType = EndCap.None, LineTexture = Blank("pointsLine"), TextureScale = 1, minPixelMove = 3 },
            new LineData { lineType = LineType.Continuous, joins = Joins.None, EndCapType = EndCap.Mirror, EndCapTitle = "dotCap",
                EndCapTexture = Blank("dotCap"), LineTexture = Blank("dotLine"), TextureScale = 1, minPixelMove = 3 },
        };
        draw.stampToClone = stampTemplate.gameObject;
        draw.imageToClone = fillTemplate.gameObject;
        draw.vectorLineCanvas = canvas;
        draw.drawAreaLimits = editorArea;
        draw.baseArea = baseArea;
        draw.stampsContainer = stamps;
        draw.maskArea = maskArea;
        draw.zoomDragHelper = zoom;
        draw.maxZoomLevel = 5;
    }

    /// <summary>A dialog of four size toggles in their own group, each with a preview image.</summary>
    static GameObject SizeDialog(string name, Transform parent, float y, string toggleName, string imageName)
    {
        // Every size dialog is 460 x 120 at x = 20; only its height on the panel changes.
        var dialog = Image(name, parent, 20, y, 460, 120, PanelGrey).rectTransform;
        var group = Group(dialog, name + "Group");
        for (int i = 1; i <= 4; i++)
        {
            // The toggles sit at x = 10, 120, 230 and 340, each 100 x 100, and the first starts
            // on.
            var toggle = Toggle(string.Format(toggleName, i), dialog, 10 + (i - 1) * 110, 10, group, i == 1, 100, 100);
            // Previews stay centred in their 100-wide toggle and grow by 14 per step. For i = 1
            // the preview is at 28 and 44 wide (28 + 22 = 50); for i = 4 it is at 7 and 86 wide (7
            // + 43 = 50).
            Image(string.Format(imageName, i), toggle.transform, 35 - 7 * i, 35 - 7 * i, 30 + 14 * i, 30 + 14 * i, Color.black);
        }
        return dialog.gameObject;
    }
}

/// <summary>
/// Stands for the transition components on the dialogs: they keep a dialog out of view until its
/// TransitionIn. The dialogs must be active while MainGameManager.Start finds their toggles by name, so
/// this runs right after it (the next component on the same object) and hides them.
/// </summary>
public class DialogsStartHidden : MonoBehaviour
{
    public GameObject[] dialogs;
    /// <summary>
    /// Deactivates each listed dialog once, in the order BuildEditor listed them.
    /// </summary>
    void Start() { foreach (var d in dialogs) d.SetActive(false); }
}
