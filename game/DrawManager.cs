/*
 * Runs a touch-driven colouring canvas: finger events from LeanTouch draw Vectrosity brush and
 * eraser lines, place stamp images, or flood-fill regions of a mask texture, and LateUpdate pans
 * and pinch-zooms the canvas. Start reads the mask and the mode from PlayerPrefs, copies the mask
 * into a byte array, and when opening a saved drawing it restores that image and its stamps. A
 * stroke runs from OnFingerDown, which creates the line, through OnFingerDrag, which appends
 * points, to OnFingerUp, which finishes it and records it for undo. A fill tap first recolours an
 * existing fill image under the finger, and otherwise floods the mask from the tapped pixel and
 * adds a new cropped image. The shared flag drawInAction marks a stroke in progress and keeps
 * LateUpdate from panning until the finger lifts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;
using System;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Lean;
using DG.Tweening;

public class DrawManager : MonoBehaviour
{
    [AdvancedInspector.Inspect]
    public UndoManager UndoManager;

    public MainGameManager mainGameManager;

    /// <summary>
    /// Line styles. Index 0 is the default stroke style set in Start, and OnFingerUp uses index 2
    /// to redraw a single tap as a dot, so the list needs at least three entries.
    /// </summary>
    public List<LineData> LineDataList = new List<LineData>();

    public DrawMode _drawMode;
    public DrawMode DrawMode { get { return _drawMode; } set { _drawMode = value; } }
    public Sprite _currentStampTexture;
    public Sprite CurrentStampTexture { get { return _currentStampTexture; } set { _currentStampTexture = value; } }
    public GameObject stampToClone;

    public Color _paintColor;
    public Color PaintColor { get { return _paintColor; } set { _paintColor = value; } }

    public int _currentBrushWidth;
    /// <summary>
    /// The getter is private, so other classes can set the width but not read it.
    /// </summary>
    public int CurrentBrushWidth { private get { return _currentBrushWidth; } set { _currentBrushWidth = value; } }
    public float _currentStampSize;
    public float CurrentStampSize { private get { return _currentStampSize; } set { _currentStampSize = value; } }
    public int _currentEraserWidth;
    public int CurrentEraserWidth { private get { return _currentEraserWidth; } set { _currentEraserWidth = value; } }

    /// <summary>
    /// The stroke now being drawn. It is non-null from OnFingerDown until OnFingerUp, and
    /// OnFingerDown refuses to start a second stroke while it is set.
    /// </summary>
    private VectorLine currentLineRef;
    private LineData currentLineData;
    public Canvas vectorLineCanvas;

    private bool canDraw = true;
    public bool CanDraw {
        get { return canDraw; }
        set {
            canDraw = value;
        }
    }

    public RectTransform drawAreaLimits;
    public RectTransform baseArea, stampsContainer, maskArea;
    /// <summary>
    /// The last screen point added to the stroke. OnFingerDrag measures the minimum-move distance
    /// from it.
    /// </summary>
    private Vector2 previousPosition;
    public RectTransform zoomDragHelper;
    /// <summary>
    /// Set by single-finger drags in fill mode and by multi-finger drags. LateUpdate clears it
    /// after one pan step, so each drag event moves the canvas once.
    /// </summary>
    private bool canDrag;
    /// <summary>
    /// The finger whose screen delta LateUpdate uses to pan and zoom. It is cleared when the finger
    /// lifts.
    /// </summary>
    private LeanFinger draggingFinger;
    /// <summary>
    /// The starting local position of zoomDragHelper. LateUpdate uses it as the pan limit for the
    /// top and right edges.
    /// </summary>
    private float localXOrg, localYOrg;
    /// <summary>
    /// The pixel size of the mask. It maps canvas positions to mask pixels and sets the size of the
    /// fill buffers.
    /// </summary>
    private int baseImageWidth, baseImageHeight;
    private string baseLineTitle = "2DLine_";
    /// <summary>
    /// Counter appended to baseLineTitle, so each VectorLine gets a distinct name such as
    /// "2DLine_0" or "2DLine_1".
    /// </summary>
    private int lineIndex;
    /// <summary>
    /// True while a brush or eraser stroke is open. It blocks new strokes and LateUpdate panning
    /// until OnFingerUp clears it.
    /// </summary>
    private bool drawInAction;
    private Texture2D maskTex;
    /// <summary>
    /// One byte per mask pixel, 255 where the current flood fill reached. It is rebuilt for every
    /// fill.
    /// </summary>
    private byte[] fillPixels;
    /// <summary>
    /// The mask as RGBA bytes, four per pixel, row by row from the bottom row up, as GetPixel
    /// numbers rows.
    /// </summary>
    private byte[] maskPixels;
    private byte[] clearPixels;
    /// <summary>
    /// Visited marks for the flood fill. Only the first byte of each four-byte group is used, so it
    /// indexes the same way as maskPixels.
    /// </summary>
    private byte[] lockMaskPixels;
    public GameObject imageToClone;
    private bool canUpdateLine;

    private void Start()
    {
        // An empty string from PlayerPrefs means the key was never set, and the empty checks below
        // then skip loading.
        string maskName = PlayerPrefs.GetString("maskName");
        string mode = PlayerPrefs.GetString("mode");
        string maskMode = PlayerPrefs.GetString("MaskMode");
        string maskPath = String.Empty;
        // Selects the folder under Resources. Any value other than "LowRes", including no value,
        // uses the high-resolution folder.
        if(maskMode == "HighRes")
        {
            maskPath = "_masks/";
        }
        else if(maskMode == "LowRes")
        {
            maskPath = "_masks_lowerRes/";
        }
        else
        {
            maskPath = "_masks/";
        }
        
        // A new drawing loads only the mask; the base image is cleared just below.
        if (mode == "fromNew" && maskName != string.Empty)
        {

            maskTex = Resources.Load<Texture2D>(maskPath + maskName);
            if (maskTex != null)
            {
                maskArea.GetComponentInParent<RawImage>().texture = maskTex;

                // The base size is taken from the mask before SetMaskImage runs, because
                // ReadMaskImage sizes its buffers from these fields.
                baseImageWidth = maskTex.width;
                baseImageHeight = maskTex.height;
                SetMaskImage(maskTex);
            }
            else
            {
                Debug.LogError("Mask Texture data can not be null");
            }
        }

        // The painted image starts empty; only the gallery branch below gives it a texture.
        baseArea.GetComponentInParent<RawImage>().texture = null;


        if (mode == "fromGallery")
        {
            if (maskName != string.Empty)
            {
                maskTex = Resources.Load<Texture2D>(maskPath + maskName);
                if (maskTex != null)
                {
                    maskArea.GetComponentInParent<RawImage>().texture = maskTex;

                    baseImageWidth = maskTex.width;
                    baseImageHeight = maskTex.height;
                    SetMaskImage(maskTex);
                }
                else
                {
                    Debug.LogError("Mask Texture data can not be null");
                }
            }


            string drawingName = PlayerPrefs.GetString("drawingName");
            Texture2D drawing = ES2.LoadImage(Application.persistentDataPath + "/Gallery/" + drawingName);
            baseArea.GetComponentInParent<RawImage>().texture = drawing;

            // Stamps are saved in a separate file with a ".stm" extension. A saved drawing without
            // that file simply opens with no stamps.
            if (ES2.Exists(Application.persistentDataPath + "/Gallery/" + drawingName + ".stm"))
            {
                stampSaveHelper loadInfo = ES2.Load<stampSaveHelper>(Application.persistentDataPath + "/Gallery/" + drawingName + ".stm");
                for (int i = 0; i < loadInfo.stampSaveList.Count; i++)
                {
                    // The saved stamp refers to its sprite by index, so the order of
                    // mainGameManager._stampSpriteList must match the order used when saving.
                    Sprite _stamp = mainGameManager._stampSpriteList[loadInfo.stampSaveList[i].stampSpriteIndex];
                    Vector2 _localposition = loadInfo.stampSaveList[i].localPosition;
                    Vector2 _localSize = loadInfo.stampSaveList[i].localSize;
                    Vector3 _localScale = loadInfo.stampSaveList[i].localScale;

                    GameObject stampItem = Instantiate(stampToClone, stampsContainer.transform, false);
                    stampItem.GetComponent<Image>().sprite = _stamp;
                    stampItem.SetActive(true);
                    stampItem.GetComponent<RectTransform>().localScale = _localScale;
                    stampItem.GetComponent<RectTransform>().SetPosition(_localposition, CoordinateSystem.IgnoreAnchorsAndPivot);
                    stampItem.GetComponent<RectTransform>().SetSize(_localSize, CoordinateSystem.IgnoreAnchorsAndPivot);
                }
            }
        }

        // End caps are registered with Vectrosity once, under their titles, so that createLine can
        // assign them by name alone.
        if (LineDataList.Count > 0)
        {
            for (int i = 0; i < LineDataList.Count; i++)
            {
                if(LineDataList[i].EndCapType != EndCap.None)
                {
                    VectorLine.SetEndCap(LineDataList[i].EndCapTitle, LineDataList[i].EndCapType, new Texture2D[] { LineDataList[i].LineTexture, LineDataList[i].EndCapTexture });
                }
            }

            //Assign currentLineData for default
            currentLineData = LineDataList[0];
        }
        else
        {
            Debug.LogError("LineDataList can not be empty");
        }

        // These are the resting zoom and pan values: no active finger, and the current helper
        // position taken as the pan limit.
        draggingFinger = null;
        localXOrg = zoomDragHelper.localPosition.x;
        localYOrg = zoomDragHelper.localPosition.y;
        imageToClone.GetComponent<Image>().preserveAspect = false;

    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled or destroyed manager from
    /// receiving touch events.
    /// </summary>
    protected virtual void OnEnable()
    {
        // Hook into the events we need
        LeanTouch.OnFingerTap += OnFingerTap;
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerDrag += OnFingerDrag;
        LeanTouch.OnFingerUp += OnFingerUp;
        LeanTouch.OnMultiDrag += OnFingerMultiDrag;
        LeanTouch.OnFingerHeldDown += OnFingerHeldDown;
    }

    protected virtual void OnDisable()
    {
        // Unhook the events
        LeanTouch.OnFingerTap -= OnFingerTap;
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerDrag -= OnFingerDrag;
        LeanTouch.OnFingerUp -= OnFingerUp;
        LeanTouch.OnMultiDrag -= OnFingerMultiDrag;
        LeanTouch.OnFingerHeldDown -= OnFingerHeldDown;

    }

    public void OnFingerDown(LeanFinger finger)
    {
        // The checks run from the cheapest to the most specific. Fill and stamp work on tap, not
        // on down, so only brush and eraser pass.
        if (!detectDrawAreaLimits(finger))
        {
            return;
        }

        if (!canDraw)
        {
            return;
        }

        if (DrawMode == DrawMode.NONE)
            return;

        if ((DrawMode == DrawMode.FILL))
            return;
        if ((DrawMode == DrawMode.STAMP))
            return;

        // Another stroke is still open, so this finger is ignored.
        if (drawInAction)
            return;

        if (!detectDrawArea(finger))
        {
            return;
        }
        // The finger is kept before the two-finger check, so a second finger landing on the canvas
        // still gives LateUpdate a finger to pinch-zoom with.
        draggingFinger = finger;
        // Two or more fingers mean pan or zoom, so no stroke starts.
        if ((LeanTouch.Fingers.Count >= 2))
        {
            return;
        }

        if (currentLineRef != null)
        {
            return;
        }

        Vector2 _pos = finger.ScreenPosition;



        // Set before the line exists, so LateUpdate stops panning from this frame on.
        drawInAction = true;
        switch (DrawMode)
        {
            case DrawMode.BRUSH:
                createLine(currentLineData, CurrentBrushWidth, ref currentLineRef);
                break;
            case DrawMode.ERASER:
                createLine(currentLineData, CurrentEraserWidth, ref currentLineRef);
                break;
            default:
                return;
        }


        if (currentLineRef == null)
            return;

        currentLineRef.SetCanvas(vectorLineCanvas);

        // The eraser paints white over the picture instead of removing pixels.
        if (DrawMode == DrawMode.ERASER)
        {
            currentLineRef.color = Color.white;
        }
        else
        {
            currentLineRef.color = PaintColor;
        }

        // Stretch anchors under baseArea keep the line aligned with the picture as it is panned
        // and zoomed.
        currentLineRef.rectTransform.SetParent(baseArea.transform);
        currentLineRef.rectTransform.anchorMin = new Vector2(0, 0);
        currentLineRef.rectTransform.anchorMax = new Vector2(1, 1);
        // Points are stored in screen coordinates; Vectrosity draws them on vectorLineCanvas.
        currentLineRef.points2.Add(_pos);

        previousPosition = _pos;
    }

    public void OnFingerHeldDown(LeanFinger finger)
    {
    }

    public void OnFingerTap(LeanFinger finger)
    {
        if (!detectDrawAreaLimits(finger))
        {
            return;
        }

        if (!canDraw)
        {
            return;
        }

        if (DrawMode == DrawMode.NONE)
            return;

        if (!detectDrawArea(finger))
        {
            return;
        }
       
        Vector2 localPos;
        // A point outside baseArea's plane turns drawing off. CanDraw is turned back on by the
        // next tap that maps inside.
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(baseArea, finger.ScreenPosition, null, out localPos)) 
        {
            CanDraw = false;
            return;
        }
        else
            CanDraw = true;


        if (DrawMode == DrawMode.FILL)
        {
            if(DrawMode == DrawMode.FILL)
            {
                // The raycast uses the mouse position, which on touch devices is the primary
                // touch. It finds every UI object under the tap, and the tag filter keeps fill
                // images only.
                PointerEventData pointer = new PointerEventData(EventSystem.current);
                pointer.position = Input.mousePosition;

                List<RaycastResult> raycastResults = new List<RaycastResult>();
                List<RaycastResult> raycastResultsFillObject = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointer, raycastResults);

                for (int i = 0; i < raycastResults.Count; i++)
                {
                    if (raycastResults[i].gameObject.tag == "fillObject")
                    {
                        raycastResultsFillObject.Add(raycastResults[i]);
                    }
                }

                List<GameObject> existingFillObjects = new List<GameObject>();
                for (int i = 0; i < raycastResultsFillObject.Count; i++)
                {
                    RectTransform hitRect = raycastResultsFillObject[i].gameObject.transform.GetComponent<RectTransform>();
                    // The sample is taken from the sprite's texture, so that texture must be
                    // readable.
                    Texture2D fillTexture = raycastResultsFillObject[i].gameObject.transform.GetComponent<Image>().sprite.texture;

                    Vector2 pos;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(hitRect, finger.ScreenPosition, null, out pos);


                    // Scales the local hit point from rect units to texture pixels. For a 50-pixel
                    // texture in a 25-unit rect, a point 10 units in becomes pixel 20.
                    pos.x *= fillTexture.width / hitRect.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x;
                    pos.y *= fillTexture.height / hitRect.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y;


                    // Only fully opaque texels count. A tap on the transparent part of a fill's
                    // bounding box falls through to a fill lower down, or to a new flood fill.
                    if (fillTexture.GetPixel((int)pos.x, (int)pos.y).a == 1)
                    {
                        existingFillObjects.Add(raycastResultsFillObject[i].gameObject);
                    }
                }


                for (int i = 0; i < existingFillObjects.Count; i++)
                {
                    Debug.Log(existingFillObjects[i].name);

                }

                // RaycastAll returns hits sorted front to back, so index 0 is the topmost fill
                // under the finger.
                if (existingFillObjects.Count >= 1)
                {
                    GameObject fillTarget = existingFillObjects[0];

                    if (fillTarget != null)
                    {
                        Image fillImageObject = fillTarget.GetComponent<Image>();
                        Color previousColor = fillImageObject.color;
                        fillImageObject.color = PaintColor;

                        // Animates the image's fill amount up to 1 over 0.3 seconds. This has a
                        // visible effect when the Image uses a filled type.
                        fillImageObject.DOFillAmount(1, 0.3f);

                        // The undo entry keeps the old colour and sibling index, so undo can
                        // restore both the tint and the draw order.
                        UndoType paintFill = new UndoType();
                        paintFill.undoMode = UndoMode.MODIFY_FILLOBJECT;
                        paintFill.theObject = fillTarget;
                        paintFill.siblingIndex = fillTarget.transform.GetSiblingIndex();
                        paintFill.previousColor = previousColor;
                        UndoManager.undoTypeList.Add(paintFill);

                        mainGameManager.IsModifiedAfterManualSave = true;
                        // Moves the recoloured fill to the last sibling, so it draws above the
                        // others.
                        fillTarget.transform.SetSiblingIndex(fillTarget.transform.parent.childCount - 1);
                    }

                    return;
                }
            }

            // Converts the tap from canvas units to mask pixels. For example, a 500-unit-wide area
            // over a 1000-pixel mask turns localPos.x = 100 into pixel 200. This treats localPos
            // as measured from the bottom-left corner, which matches when baseArea's pivot sits
            // there.
            Vector2 mousePosFromBottomLeftCorner = new Vector2(localPos.x * baseImageWidth / baseArea.rect.width, localPos.y * baseImageHeight / baseArea.rect.height);

            // Returns null when the tapped mask pixel is not transparent, so no undo entry is
            // added.
            GameObject theFillObject = FloodFillMaskOnlyWithThreshold((int)mousePosFromBottomLeftCorner.x, (int)mousePosFromBottomLeftCorner.y);

            if (theFillObject != null)
            {
                Image fillImageObject = theFillObject.GetComponent<Image>();

                fillImageObject.DOFillAmount(1, 0.3f);

                UndoType newFill = new UndoType();
                newFill.undoMode = UndoMode.ADD_GAMEOBJECT;
                newFill.theObject = theFillObject;
                UndoManager.undoTypeList.Add(newFill);

                mainGameManager.IsModifiedAfterManualSave = true;
            }

           
        }

        if (DrawMode == DrawMode.STAMP)
        {
            // The stamp is created inside stampsContainer, not baseArea, so stamps stay in their
            // own layer and can be saved apart from the painted image.
            GameObject stampItem = Instantiate(stampToClone, stampsContainer.transform, false);
            stampItem.GetComponent<Image>().sprite = CurrentStampTexture;
            stampItem.SetActive(true);
            stampItem.GetComponent<RectTransform>().localScale = new Vector3(CurrentStampSize, CurrentStampSize, 1);

            // Shifts the stamp by half its size on each axis, so the tap falls in its middle
            // rather than at its corner.
            float deltaX = localPos.x - (stampItem.GetComponent<RectTransform>().GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x / 2);
            float deltaY = localPos.y - (stampItem.GetComponent<RectTransform>().GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y / 2);
            stampItem.GetComponent<RectTransform>().SetPosition(new Vector2(deltaX, deltaY), CoordinateSystem.IgnoreAnchorsAndPivot);

            // Divides by the current zoom. At zoom 2 with a stamp size of 1, localScale becomes
            // 0.5.
            Vector3 _localScale = stampItem.GetComponent<RectTransform>().localScale;
            _localScale.x = _localScale.x / zoomDragHelper.localScale.x;
            _localScale.y = _localScale.y / zoomDragHelper.localScale.y;
            stampItem.GetComponent<RectTransform>().localScale = _localScale;



            // Each stamp is its own undo entry, and undoing it removes the object.
            UndoType newStamp = new UndoType();
            newStamp.undoMode = UndoMode.ADD_GAMEOBJECT;
            newStamp.theObject = stampItem;
            UndoManager.undoTypeList.Add(newStamp);

            mainGameManager.IsModifiedAfterManualSave = true;
        }
    }

    public void OnFingerDrag(LeanFinger finger)
    {
        if (!canDraw)
        {
            return;
        }

        if (DrawMode == DrawMode.NONE)
            return;

        if (!detectDrawAreaLimits(finger))
        {
            return;
        }

        // The finger is stored on every drag so that LateUpdate always uses the latest delta.
        draggingFinger = finger;
        if (DrawMode != DrawMode.FILL)
        {
            var fingers = LeanTouch.Fingers;
            if (fingers.Count >= 2)
            {
                return;
            }
        }
        else
        {
            // In fill mode a one-finger drag pans the canvas instead of drawing.
            canDrag = true;
            draggingFinger = finger;
            return;
        }

        draggingFinger = finger;
        if (!drawInAction)
            return;

        if ((DrawMode == DrawMode.FILL))
            return;
        if ((DrawMode == DrawMode.STAMP))
            return;

        if (currentLineRef == null)
            return;

        Vector2 _pos = finger.ScreenPosition;

        // The distances are compared squared to avoid a square root. With minPixelMove = 5 the
        // threshold is 25, so a move of (3, 3), which squares to 18, adds no point.
        var d = currentLineData.minPixelMove * currentLineData.minPixelMove;
        if ((_pos - previousPosition).sqrMagnitude > d)
        {
            currentLineRef.points2.Add(_pos);
            currentLineRef.Draw();
            canUpdateLine = true;

            previousPosition = _pos;
        }
    }

    /// <summary>
    /// The largest difference allowed in each channel for a mask pixel to join a flood fill,
    /// compared with the tapped pixel.
    /// </summary>
    public byte paintThreshold = 128;
    public void OnFingerUp(LeanFinger finger)
    {

        if (!CanDraw)
        {
            return;
        }

        if (DrawMode == DrawMode.NONE)
            return;

        if ((DrawMode == DrawMode.FILL))
            return;
        if ((DrawMode == DrawMode.STAMP))
            return;


        // A finger that started no stroke reaches here with a null line and only resets the touch
        // state below.
        if (currentLineRef != null)
        {


            // One point is a tap without movement, which Vectrosity cannot draw as a segment. The
            // line is rebuilt with the dot style from LineDataList[2] instead.
            if (currentLineRef.points2.Count == 1)
            {
                canUpdateLine = false;
                // The second point sits this small offset from the first, which gives the line a
                // segment with almost no length, so it draws as a round dot.
                Vector2 dotOffset = new Vector2(0.0001f, 0.00001f);

                switch (DrawMode)
                {
                    case DrawMode.BRUSH:
                    case DrawMode.ERASER:
                        // recreate dot
                        Destroy(currentLineRef.rectTransform.gameObject);
                        currentLineRef = null;
                        // Built with the brush width and then given the brush or eraser width
                        // below, so an eraser dot gets the eraser size.
                        createLine(LineDataList[2], CurrentBrushWidth, ref currentLineRef);
                        currentLineRef.SetCanvas(vectorLineCanvas);
                        if (DrawMode == DrawMode.ERASER)
                        {
                            currentLineRef.color = Color.white;
                            currentLineRef.lineWidth = CurrentEraserWidth;
                        }
                        else
                        {
                            currentLineRef.color = PaintColor;
                            currentLineRef.lineWidth = CurrentBrushWidth;
                        }

                        currentLineRef.rectTransform.SetParent(baseArea.transform);
                        currentLineRef.rectTransform.anchorMin = new Vector2(0, 0);
                        currentLineRef.rectTransform.anchorMax = new Vector2(1, 1);
                        currentLineRef.points2.Add(finger.ScreenPosition);
                        currentLineRef.points2.Add(finger.ScreenPosition + dotOffset);

                        currentLineRef.Draw();
                        break;
                    default:
                        break;
                }

            }
            else
            {
                currentLineRef.Draw();
            }

            // Single dots and full strokes both become one undo entry that removes the line
            // object.
            UndoType newLine = new UndoType();
            newLine.undoMode = UndoMode.ADD_GAMEOBJECT;
            newLine.theObject = currentLineRef.rectTransform.gameObject;
            UndoManager.undoTypeList.Add(newLine);
            mainGameManager.IsModifiedAfterManualSave = true;
        }

        // These reset for every lift, including lifts of fingers that drew nothing.
        drawInAction = false;
        currentLineRef = null;
        draggingFinger = null;
        canDrag = false;
    }

    public void OnFingerMultiDrag(Vector2 _vect)
    {
        // The multi-drag event gives no finger, so the check uses the mouse position, which is the
        // primary touch on touch devices.
        if(!detectMouseInDrawAreaLimits())
        {
            return;
        }
        canDrag = true;
    }

    /// <summary>
    /// The warning compares the stored base size with the texture already in maskTex. From Start
    /// both come from the same texture, so it does not fire there.
    /// </summary>
    private void SetMaskImage(Texture2D newTexture)
    {
        int width = baseImageWidth;
        int height = baseImageHeight;
        if (width != maskTex.width || height != maskTex.height)
            Debug.LogWarning("SetMaskImage: New mask texture size is different from existing canvas texture, could cause problems. Current resolution:" + width + "x" + height + " | Mask resolution:" + maskTex.width + "x" + maskTex.height);
        maskTex = newTexture;
        ReadMaskImage();
    }
    private void ReadMaskImage()
    {
        int width = baseImageWidth;
        int height = baseImageHeight;

        // Four bytes per pixel in RGBA order. A 4-pixel-wide mask puts pixel (1, 2) at index (4 *
        // 2 + 1) * 4 = 36.
        maskPixels = new byte[width * height * 4];

        int num = 0;

        for (int ye = 0; ye < height; ye++)
        {
            for (int xe = 0; xe < width; xe++)
            {
                Color currentLayerColor = maskTex.GetPixel(xe, ye);

                // The 0..1 floats are cast to bytes, which truncates, so 0.5 becomes 127. GetPixel
                // needs a readable texture.
                maskPixels[num] = (byte)(currentLayerColor.r * 255);
                maskPixels[num + 1] = (byte)(currentLayerColor.g * 255);
                maskPixels[num + 2] = (byte)(currentLayerColor.b * 255);
                maskPixels[num + 3] = (byte)(currentLayerColor.a * 255);
                num = num + 4;

            }
        }
    }

    public GameObject FloodFillMaskOnlyWithThreshold(int x, int y)
    {
        int width = baseImageWidth;
        int height = baseImageHeight;
        var pixelsChanged_X = new List<int>();
        var pixelsChanged_Y = new List<int>();
        // These are the seed pixel's channels. Every neighbour is compared with them, not with the
        // pixel it spread from, so a gradient cannot carry the fill beyond the threshold.
        byte selectedR = maskPixels[(width * y + x) * 4];
        byte selectedG = maskPixels[(width * y + x) * 4 + 1];
        byte selectedB = maskPixels[(width * y + x) * 4 + 2];
        byte selectedA = maskPixels[(width * y + x) * 4 + 3];
        // Only fully transparent mask pixels can seed a fill. Opaque outline pixels act as the
        // walls of the fill.
        if (selectedA != 0)
        {
            return null;
        }

        if (_paintColor.r == selectedR && _paintColor.g == selectedG && _paintColor.b == selectedB && _paintColor.a == selectedA)
        {
            return null;
        }


        // Fresh buffers per fill, so no marks from an earlier fill carry over.
        this.fillPixels = new byte[width * height];

        Queue<int> queueX = new Queue<int>();
        Queue<int> queueY = new Queue<int>();
        queueX.Enqueue(x);
        queueY.Enqueue(y);
        int sameColorIndex;
        int xn, yn;
        int index = 0;
        int pixelsIndex = 0;
        lockMaskPixels = new byte[width * height * 4];
        // The start pixel is filled and marked like the others, so an isolated one still fills.
        DrawPoint(width * y + x);
        lockMaskPixels[(width * y + x) * 4] = 1;
        pixelsChanged_X.Add(x);
        pixelsChanged_Y.Add(y);


        // Bounds start inverted, so the first dequeued pixel, the seed, sets all four.
        int xPixMin = Int32.MaxValue;
        int xPixMax = Int32.MinValue;
        int yPixMin = Int32.MaxValue;
        int yPixMax = Int32.MinValue;


        while (queueX.Count > 0)
        {
            xn = queueX.Dequeue();
            yn = queueY.Dequeue();

            //Checking and adding bottom
            if (yn - 1 > -1)
            {
                // Each neighbour needs two indices: index points into the four-byte arrays and
                // pixelsIndex into the one-byte fill buffer.
                index = (width * (yn - 1) + xn) * 4;
                pixelsIndex = width * (yn - 1) + xn;
                // A neighbour joins when it is unvisited and each channel is within paintThreshold
                // of the seed. It is marked visited as it is queued, so it is never queued twice.
                if (lockMaskPixels[index] == 0 && CompareThreshold(maskPixels[index], selectedR) && CompareThreshold(maskPixels[index + 1], selectedG) && CompareThreshold(maskPixels[index + 2], selectedB) && CompareThreshold(maskPixels[index + 3], selectedA))
                {
                    queueX.Enqueue(xn);
                    queueY.Enqueue(yn - 1);

                    DrawPoint(pixelsIndex);
                    lockMaskPixels[index] = 1;

                    pixelsChanged_X.Add(xn);
                    pixelsChanged_Y.Add(yn - 1);
                }
            }

            //Checking and adding right
            if (xn + 1 < width)
            {
                index = (width * yn + xn + 1) * 4;
                pixelsIndex = width * yn + xn + 1;
                if (lockMaskPixels[index] == 0 && CompareThreshold(maskPixels[index], selectedR) && CompareThreshold(maskPixels[index + 1], selectedG) && CompareThreshold(maskPixels[index + 2], selectedB) && CompareThreshold(maskPixels[index + 3], selectedA))
                {
                    queueX.Enqueue(xn + 1);
                    queueY.Enqueue(yn);

                    DrawPoint(pixelsIndex);
                    lockMaskPixels[index] = 1;

                    pixelsChanged_X.Add(xn + 1);
                    pixelsChanged_Y.Add(yn);
                }
            }

            //Checking and adding left
            if (xn - 1 > -1)
            {
                index = (width * yn + xn - 1) * 4;
                pixelsIndex = width * yn + xn - 1;
                if (lockMaskPixels[index] == 0 && CompareThreshold(maskPixels[index], selectedR) && CompareThreshold(maskPixels[index + 1], selectedG) && CompareThreshold(maskPixels[index + 2], selectedB) && CompareThreshold(maskPixels[index + 3], selectedA))
                {
                    queueX.Enqueue(xn - 1);
                    queueY.Enqueue(yn);

                    DrawPoint(pixelsIndex);
                    lockMaskPixels[index] = 1;

                    pixelsChanged_X.Add(xn - 1);
                    pixelsChanged_Y.Add(yn);
                }
            }

            //Checking and adding top
            if (yn + 1 < height)
            {
                index = (width * (yn + 1) + xn) * 4;
                pixelsIndex = width * (yn + 1) + xn;
                if (lockMaskPixels[index] == 0 && CompareThreshold(maskPixels[index], selectedR) && CompareThreshold(maskPixels[index + 1], selectedG) && CompareThreshold(maskPixels[index + 2], selectedB) && CompareThreshold(maskPixels[index + 3], selectedA))
                {
                    queueX.Enqueue(xn);
                    queueY.Enqueue(yn + 1);

                    DrawPoint(pixelsIndex);
                    lockMaskPixels[index] = 1;

                    pixelsChanged_X.Add(xn);
                    pixelsChanged_Y.Add(yn + 1);
                }
            }

            // The bounds grow from each dequeued pixel; every filled pixel is queued once, so the
            // box holds them all.
            if (xn < xPixMin)
            {
                xPixMin = xn;
            }
            if (yn < yPixMin)
            {
                yPixMin = yn;
            }

            if (xn > xPixMax)
            {
                xPixMax = xn;
            }
            if (yn > yPixMax)
            {
                yPixMax = yn;
            }


        }
        // Inclusive bounds. A fill covering x 10 to 14 is 5 pixels wide.
        int xPixCount = xPixMax - xPixMin + 1;
        int yPixCount = yPixMax - yPixMin + 1;
        Debug.Log("xPix: " + pixelsChanged_X[0] + ", " + pixelsChanged_X[pixelsChanged_X.Count - 1] + ". yPix: " + pixelsChanged_Y[0] + ", " + pixelsChanged_Y[pixelsChanged_Y.Count - 1]);

        // Alpha8 keeps one byte per pixel, the same layout as fillPixels, so filled pixels become
        // alpha 1 and the rest alpha 0.
        Texture2D tex = new Texture2D(xPixCount, yPixCount, TextureFormat.Alpha8, false);
        Texture2D fullSizeTex = new Texture2D(width, height, TextureFormat.Alpha8, false);
        fullSizeTex.wrapMode = TextureWrapMode.Clamp;
        // fillPixels has exactly width * height bytes, which matches an Alpha8 texture of the full
        // mask size.
        fullSizeTex.LoadRawTextureData(fillPixels);
        tex.wrapMode = TextureWrapMode.Clamp;
        // Copies only the bounding box out of the full-size texture, so the sprite is as small as
        // the filled region.
        tex.SetPixels(fullSizeTex.GetPixels(xPixMin, yPixMin, xPixCount, yPixCount));
        Destroy(fullSizeTex);
        tex.Apply(true);

        // The sprite pivot is at its bottom-left corner.
        Sprite subSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);


        GameObject rasterObject = Instantiate<GameObject>(imageToClone, baseArea.transform, false);
        rasterObject.name = "fillObject_" + rasterObject.transform.GetSiblingIndex();

        rasterObject.SetActive(true);
        rasterObject.GetComponent<Image>().sprite = subSprite;
        rasterObject.GetComponent<Image>().color = _paintColor;
        rasterObject.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        rasterObject.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        rasterObject.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

        // Scales the pixel box to canvas units and adds 2 units. With a 1000-pixel mask on a
        // 500-unit area, a 50-pixel box becomes 2 + 25 = 27 units.
        rasterObject.GetComponent<RectTransform>().SetHeight((2f + tex.height * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y / height), CoordinateSystem.IgnoreAnchorsAndPivot);
        rasterObject.GetComponent<RectTransform>().SetWidth((2f + tex.width * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x / width), CoordinateSystem.IgnoreAnchorsAndPivot);

        Vector2 fillPosition;
        // Places the box in canvas units, shifted back by 1 unit so the extra 2 units overlap each
        // edge evenly. With a 0.5 scale, xPixMin = 100 gives 49.
        fillPosition.x = xPixMin * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x / width - 1f;
        fillPosition.y = (yPixMin * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y / height - 1f);

        rasterObject.GetComponent<RectTransform>().SetPosition(fillPosition, CoordinateSystem.IgnoreAnchorsAndPivot);

        return rasterObject;
    }

    /// <summary>
    /// Returns true when the two bytes differ by no more than paintThreshold. For example, 200 and
    /// 10 differ by 190, which fails at the default of 128.
    /// </summary>
    private bool CompareThreshold(byte a, byte b)
    {

        // An XOR swap puts the larger value in a, so a - b is never negative.
        if (a < b)
        {
            a ^= b;
            b ^= a;
            a ^= b;
        }

        if ((a - b) > paintThreshold)
            return false;
        else
            return true;

    }

    /// <summary>
    /// Marks one pixel, by row-major index, as filled in the current fill buffer.
    /// </summary>
    public void DrawPoint(int pixelIndex)
    {
        fillPixels[pixelIndex] = 255;

    }
    /// <summary>
    /// Checks the touch against the picture itself. detectDrawAreaLimits checks the wider drawing-area
    /// limits. The null camera treats positions as overlay screen space.
    /// </summary>
    private bool detectDrawArea(LeanFinger finger)
    {
        Vector2 touchPos = finger.ScreenPosition;

        if (!RectTransformUtility.RectangleContainsScreenPoint(this.baseArea, touchPos, null))
            return false;
        else
            return true;
    }

    private bool detectDrawAreaLimits(LeanFinger finger)
    {

        Vector2 touchPos = finger.ScreenPosition;

        if (!RectTransformUtility.RectangleContainsScreenPoint(this.drawAreaLimits, touchPos, null))
            return false;
        else
            return true;
    }

    /// <summary>
    /// Same test as detectDrawAreaLimits, but uses the mouse position instead of a finger.
    /// </summary>
    private bool detectMouseInDrawAreaLimits()
    {

        Vector2 touchPos = Input.mousePosition;

        if (!RectTransformUtility.RectangleContainsScreenPoint(this.drawAreaLimits, touchPos, null))
            return false;
        else
            return true;
    }

    /// <summary>
    /// Builds a VectorLine with no points from a style and hands it back through currentLine.
    /// Continuous lines use the style's joins; point lines do not. Any other line type returns null
    /// and leaves currentLine unchanged.
    /// </summary>
    private GameObject createLine(LineData lineData, float lineWidth, ref VectorLine currentLine)
    {
        VectorLine vectorLine;
        if (lineData.lineType == LineType.Continuous)
        {
            vectorLine = new VectorLine(baseLineTitle + (lineIndex++).ToString(), new List<Vector2>(), lineData.LineTexture, lineWidth, lineData.lineType, lineData.joins);
        }
        else if (lineData.lineType == LineType.Points)
        {
            vectorLine = new VectorLine(baseLineTitle + (lineIndex++).ToString(), new List<Vector2>(), lineData.LineTexture, lineWidth, LineType.Points);
        }
        else
        {
            return null;
        }

        // Copies the texture settings from the style, so that a repeating texture tiles along the
        // stroke.
        vectorLine.textureScale = lineData.TextureScale;

        vectorLine.continuousTexture = lineData.isContinuousTexture;

        if (lineData.EndCapType != EndCap.None)
        {
            vectorLine.endCap = lineData.EndCapTitle;
        }

        // Weld joins merge segments only within one line width, so the welds grow with the brush
        // size.
        if (lineData.joins == Joins.Weld)
        {
            vectorLine.maxWeldDistance = lineWidth;
        }
        currentLine = vectorLine;
        // Vectrosity updates only the last two points on each Draw, so adding a point during a
        // drag does not rebuild the whole stroke.
        currentLine.endPointsUpdate = 2;

        return vectorLine.rectTransform.gameObject;
    }

    /// <summary>
    /// Runs after input each frame and turns the tracked finger into zoom and pan. It does nothing
    /// while a stroke is open or when the finger is off the picture.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (drawInAction)
            return;

        if (draggingFinger == null)
            return;

        if (!detectDrawArea(draggingFinger))
        {
            return;
        }

        // If we're pinching
        if (LeanTouch.PinchScale > 0.0f && LeanTouch.PinchScale != 1.0f)
        {
            // Multiplies the zoom by the pinch ratio and clamps it between 1 and maxZoomLevel. A
            // 4x zoom pinched by 1.5 stays at 5.
            zoomDragHelper.localScale = new Vector3(Mathf.Clamp(zoomDragHelper.localScale.x * LeanTouch.PinchScale, 1, maxZoomLevel), Mathf.Clamp(zoomDragHelper.localScale.y * LeanTouch.PinchScale, 1, maxZoomLevel), 1);

            Vector2 _pos = zoomDragHelper.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot);
            _pos.x += draggingFinger.DeltaScreenPosition.x;
            // Keeps the scaled canvas over its frame. At scale 2 with an 800-unit helper, x stays
            // between localXOrg - 800 and localXOrg, and at scale 1 the range is a single value,
            // so nothing pans.
            _pos.x = Mathf.Clamp(_pos.x, localXOrg - (zoomDragHelper.localScale.x - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x, localXOrg);

            _pos.y += draggingFinger.DeltaScreenPosition.y;
            _pos.y = Mathf.Clamp(_pos.y, localYOrg - (zoomDragHelper.localScale.y - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y, localYOrg);

            zoomDragHelper.SetPosition(_pos, CoordinateSystem.IgnoreAnchorsAndPivot);

        }
        else if (canDrag && draggingFinger != null)
        {

            // The pan uses the same clamp as the pinch branch, so the canvas edges stay covered.
            Vector2 _pos = zoomDragHelper.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot);
            _pos.x += draggingFinger.DeltaScreenPosition.x;
            _pos.x = Mathf.Clamp(_pos.x, localXOrg - (zoomDragHelper.localScale.x - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x, localXOrg);

            _pos.y += draggingFinger.DeltaScreenPosition.y;
            _pos.y = Mathf.Clamp(_pos.y, localYOrg - (zoomDragHelper.localScale.y - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y, localYOrg);

            zoomDragHelper.SetPosition(_pos, CoordinateSystem.IgnoreAnchorsAndPivot);

            // Cleared after one step, so the next pan needs a new drag event.
            canDrag = false;
        }
    }

    /// <summary>
    /// The largest zoom scale that LateUpdate allows.
    /// </summary>
    public float maxZoomLevel = 5;
}
