/*
 * Turns Lean touch events into painting on a UI canvas. Brush, eraser and stamp strokes become
 * Vectrosity lines, and fill taps run a flood fill over a mask texture whose result becomes a
 * tinted sprite. Each line or fill object goes onto undoList, which undo and deleteAll destroy
 * from. Start must run first, since it reads the mask into maskPixels, sets the image size and
 * picks the default line data that OnFingerDown uses. While no stroke is in progress, LateUpdate
 * pans and pinch-zooms zoomDragHelper with the finger the touch handlers store in draggingFinger.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;
using System.Diagnostics;
using UnityEngine.SceneManagement;
using Vectrosity;
using Lean;

using Debug = UnityEngine.Debug;

public class _drawManager : MonoBehaviour
{

	public Texture2D _currentStampTexture;
	public commonListsHelper menuManagerEditor;
	public _editorMenuManager editorMenuManager;

	/// <summary>
	/// While true, every touch handler returns at once, so no stroke, fill or dot is made;
	/// setDialogMode and resetDialogMode switch it.
	/// </summary>
	public bool isDialogMode = false;


	public Color paintColor = Color.green;
	public List<_LineData> LineDataList = new List<_LineData>();
	/// <summary>
	/// Holds every line and fill GameObject in creation order; undo destroys from the end, and
	/// OnFingerUp swaps the last entry when a tap left a one-point line.
	/// </summary>
	private List<GameObject> undoList = new List<GameObject>();
	/// <summary>
	/// The line of the running stroke, set between OnFingerDown and OnFingerUp; OnFingerDown starts
	/// no second line while it is set.
	/// </summary>
	private VectorLine currentLineRef;
	/// <summary>
	/// Style for new strokes: LineDataList entry 0 for brush and eraser, entry 1 for stamps, chosen
	/// by Start and the mode setters.
	/// </summary>
	private _LineData currentLineData;
	public enum Mode { BRUSH, FILL, CUSTOMBRUSH, ERASER, NONE };
	public Mode gameMode;

	/// <summary>
	/// Per-style line settings; Start registers an end cap under EndCapTitle for each entry whose
	/// EndCapType is not None, and createLine applies the rest.
	/// </summary>
	[System.Serializable]
	public struct _LineData
	{
		public string EndCapTitle;
		public LineType lineType;
		public Joins joins;
		public EndCap EndCapType;
		public Texture2D EndCapTexture;
		public Texture2D LineTexture;
		public float TextureScale;
		public bool isContinuousTexture;
		/// <summary>
		/// Smallest screen distance a finger must travel before OnFingerDrag adds another point; it
		/// is compared squared.
		/// </summary>
		public float minPixelMove;
	}

	/// <summary>
	/// Width table read by the FromList setters; eraser widths also come from this table.
	/// </summary>
	public int[] BrushLineSizeData;
	int currentBrushWidth;
	int currentEraserWidth;
	int currentStampWidth;

	public int[] StampLineSizeData;

	public Canvas vectorLineCanvas;
	public RectTransform drawAreaLimits;
	public RectTransform baseArea;
	public RectTransform maskArea;

	public RectTransform zoomDragHelper;
	Vector2 previousPosition; // Previous touch position on canvas.

	private string baseLineTitle = "2DLine_";
	/// <summary>
	/// Set by fill-mode drags and multi-finger drags and cleared after LateUpdate pans once, so
	/// each such event moves the view one step.
	/// </summary>
	bool canDrag = false;
	private bool canDraw = true;

	/// <summary>
	/// Finger whose movement LateUpdate uses to pan; set on finger down or drag and cleared on
	/// finger up.
	/// </summary>
	private LeanFinger draggingFinger = null;
	/// <summary>
	/// Start-time position of zoomDragHelper, used as the upper bound of the pan clamp in
	/// LateUpdate.
	/// </summary>
	private float localXOrg;
	private float localYOrg;

	/// <summary>
	/// Pixel size of the mask texture; the fill buffers and the tap-to-pixel mapping are all built
	/// on it.
	/// </summary>
	private int baseImageWidth;
	private int baseImageHeight;

	//FloodFill
	private int lineIndex = 0;
	/// <summary>
	/// True from the start of a stroke until OnFingerUp; it blocks new strokes and stops LateUpdate
	/// from panning or zooming mid-stroke.
	/// </summary>
	private bool drawInAction = false;
	/// <summary>
	/// Largest per-channel difference, 0 to 255, at which a neighbour still counts as the same
	/// region; with 128, values 0 and 128 match but 0 and 129 do not.
	/// </summary>
	public byte paintThreshold = 128;
	private Texture2D maskTex;

	/// <summary>
	/// One byte per pixel, 255 where the fill reached, later loaded as an Alpha8 texture.
	/// </summary>
	private byte[] fillPixels;
	/// <summary>
	/// RGBA bytes of the mask, four per pixel in rows from y 0 upward, filled by ReadMaskImage.
	/// </summary>
	private byte[] maskPixels;
	private byte[] clearPixels;
	/// <summary>
	/// Visited flags for the fill; only the first byte of each four-byte slot is used, so the flag
	/// shares its index with maskPixels.
	/// </summary>
	private byte[] lockMaskPixels;

	//Prefabs cloned
	public GameObject imageToClone;

	/// <summary>
	/// Upper clamp for zoomDragHelper's scale; the lower clamp is 1.
	/// </summary>
	public float maxZoomLevel = 5;

	public void setStampTexture(Texture2D _newStampTexture)
	{
		_currentStampTexture = _newStampTexture;
	}

	public int getUndoListCount()
	{
		return undoList.Count;
	}

	public void setDialogMode()
	{
		isDialogMode = true;
	}

	public void resetDialogMode()
	{
		isDialogMode = false;
	}

	public void setCurrentBrushWidth(int _newWidth)
	{
		currentBrushWidth = _newWidth;
	}

	public void setCurrentEraserWidth(int _newWidth)
	{
		currentEraserWidth = _newWidth;
	}

	public void setCurrentStampWidth(int _newWidth)
	{
		currentStampWidth = _newWidth;
	}

	public void setCurrentBrushWidthFromList(int _newIndex)
	{
		// The index must lie inside BrushLineSizeData, since it is read unchecked.
		currentBrushWidth = BrushLineSizeData[_newIndex];
	}

	public void setCurrentEraserWidthFromList(int _newIndex)
	{
		// Eraser widths come from the brush table, not a table of their own.
		currentEraserWidth = BrushLineSizeData[_newIndex];
	}

	public void setCurrentStampWidthFromList(int _newIndex)
	{
		currentStampWidth = StampLineSizeData[_newIndex];
	}

	/// <summary>
	/// Fills the 4-connected region around pixel (x, y) whose channels each stay within
	/// paintThreshold of the start pixel, crops it to its bounding box and returns a new Image
	/// under baseArea tinted with paintColor. It returns null when the start pixel is not fully
	/// transparent in the mask. x and y must lie inside the image, because the first index is read
	/// unchecked.
	/// </summary>
	public GameObject FloodFillMaskOnlyWithThreshold(int x, int y)
	{
		int w = baseImageWidth;
		int h = baseImageHeight;

		List<int> listX = new List<int>();
		List<int> listY = new List<int>();

		//	Get the colour to replace at the position
		byte selectedR = maskPixels[(w * y + x) * 4 + 0];
		byte selectedG = maskPixels[(w * y + x) * 4 + 1];
		byte selectedB = maskPixels[(w * y + x) * 4 + 2];
		byte selectedA = maskPixels[(w * y + x) * 4 + 3];

		// Only transparent mask pixels start a fill, so taps on the mask's opaque parts do
		// nothing.
		if (selectedA != 0) return null;
		if (paintColor.r == selectedR &&
			paintColor.g == selectedG &&
			paintColor.b == selectedB &&
			paintColor.a == selectedA)
		{
			return null;
		}

		// Fresh buffers on each call, so pixels from an earlier fill never carry over.
		fillPixels = new byte[w * h];

		// Use a queue based non-recursive flood fill
		//	Initialize the queue
		Queue<int> queueX = new Queue<int>();
		Queue<int> queueY = new Queue<int>();
		// Both queues are pushed and popped together, so they always hold the x and y of the same
		// pixel.
		queueX.Enqueue(x);
		queueY.Enqueue(y);

		int xPix, yPix;
		int index = 0;
		int pixelsIndex = 0;

		lockMaskPixels = new byte[w * h * 4];
		// The start pixel is filled and marked like the others, so an isolated one still fills.
		DrawPoint(w * y + x);
		lockMaskPixels[(w * y + x) * 4] = 1;
		listX.Add(x);
		listY.Add(y);

		int minX = int.MaxValue;
		int maxX = int.MinValue;
		int minY = int.MaxValue;
		int maxY = int.MinValue;

		//	Start processing
		while (queueX.Count > 0)
		{
			// Breadth-first: a pixel is marked in lockMaskPixels when queued, not when dequeued,
			// so no pixel is queued twice.
			xPix = queueX.Dequeue();
			yPix = queueY.Dequeue();

			//	Check before
			if (yPix - 1 > -1)
			{
				// Pixel (x, y) sits at w * y + x and its RGBA bytes start at four times that; with
				// w 500, (10, 3) is pixel 1510 at byte 6040.
				index = (w * (yPix - 1) + xPix) * 4;
				pixelsIndex = (w * (yPix - 1) + xPix);
				// A neighbour joins only if unvisited and every channel passes CompareThreshold
				// against the fixed start color, so the region cannot drift step by step away from
				// it.
				if (lockMaskPixels[index] == 0 &&
				CompareThreshold(maskPixels[index + 0], selectedR) &&
				CompareThreshold(maskPixels[index + 1], selectedG) &&
				CompareThreshold(maskPixels[index + 2], selectedB) &&
				CompareThreshold(maskPixels[index + 3], selectedA))
				{
					queueX.Enqueue(xPix);
					queueY.Enqueue(yPix - 1);

					DrawPoint(pixelsIndex);
					lockMaskPixels[index] = 1;

					listX.Add(xPix);
					listY.Add(yPix - 1);
				}
			}

			//	Check right
			if (xPix + 1 < w)
			{
				index = (w * yPix + (xPix + 1)) * 4;
				pixelsIndex = (w * yPix + (xPix + 1));
				if (lockMaskPixels[index] == 0 &&
				CompareThreshold(maskPixels[index + 0], selectedR) &&
				CompareThreshold(maskPixels[index + 1], selectedG) &&
				CompareThreshold(maskPixels[index + 2], selectedB) &&
				CompareThreshold(maskPixels[index + 3], selectedA))
				{
					queueX.Enqueue(xPix + 1);
					queueY.Enqueue(yPix);

					DrawPoint(pixelsIndex);
					lockMaskPixels[index] = 1;

					listX.Add(xPix + 1);
					listY.Add(yPix);
				}
			}

			//	Check left
			if (xPix - 1 > -1)
			{
				index = (w * yPix + (xPix - 1)) * 4;
				pixelsIndex = (w * yPix + (xPix - 1));
				if (lockMaskPixels[index] == 0 &&
				CompareThreshold(maskPixels[index + 0], selectedR) &&
				CompareThreshold(maskPixels[index + 1], selectedG) &&
				CompareThreshold(maskPixels[index + 2], selectedB) &&
				CompareThreshold(maskPixels[index + 3], selectedA))
				{
					queueX.Enqueue(xPix - 1);
					queueY.Enqueue(yPix);

					DrawPoint(pixelsIndex);
					lockMaskPixels[index] = 1;

					listX.Add(xPix - 1);
					listY.Add(yPix);
				}
			}

			//	Check beneath
			if (yPix + 1 < h)
			{
				index = (w * (yPix + 1) + xPix) * 4;
				pixelsIndex = (w * (yPix + 1) + xPix);
				if (lockMaskPixels[index] == 0 &&
				CompareThreshold(maskPixels[index + 0], selectedR) &&
				CompareThreshold(maskPixels[index + 1], selectedG) &&
				CompareThreshold(maskPixels[index + 2], selectedB) &&
				CompareThreshold(maskPixels[index + 3], selectedA))
				{
					queueX.Enqueue(xPix);
					queueY.Enqueue(yPix + 1);

					DrawPoint(pixelsIndex);
					lockMaskPixels[index] = 1;

					listX.Add(xPix);
					listY.Add(yPix + 1);
				}
			}

			// Tracks the bounding box from each dequeued pixel; every filled pixel is queued once, so
			// the box holds them all.
			if (xPix < minX) minX = xPix;
			if (yPix < minY) minY = yPix;
			if (xPix > maxX) maxX = xPix;
			if (yPix > maxY) maxY = yPix;
		}

		// Width and height count both ends, so the crop holds every filled pixel; a fill from x 10
		// to 20 gives width 11.
		int newWidth = maxX - minX + 1;
		int newHeight = maxY - minY + 1;

		// Logs the start pixel and the last pixel reached.
		Debug.Log("xPix: " + listX[0] + ", " + listX[listX.Count - 1] + ". yPix: " + listY[0] + ", " + listY[listY.Count - 1]);

		// Alpha8 holds one byte per pixel, matching fillPixels, so the raw bytes load directly;
		// the alpha shapes the Image and its color tints it.
		Texture2D tex = new Texture2D(newWidth, newHeight, TextureFormat.Alpha8, false);

		Texture2D fullSizeTex = new Texture2D(w, h, TextureFormat.Alpha8, false);
		fullSizeTex.wrapMode = TextureWrapMode.Clamp;
		fullSizeTex.LoadRawTextureData(fillPixels);

		tex.wrapMode = TextureWrapMode.Clamp;
		// Copies only the bounding box out of the full-size texture, so the sprite is as large as
		// the fill.
		tex.SetPixels(fullSizeTex.GetPixels(minX, minY, newWidth, newHeight));
		// The full-size texture is only a staging copy and is destroyed here.
		Destroy(fullSizeTex);
		tex.Apply(false);

		// Pivot at the bottom-left, matching the bottom-left origin of the position set below.
		Sprite clonedSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

		GameObject clonedImage = Instantiate(imageToClone, baseArea.transform, false);
		clonedImage.SetActive(true);
		clonedImage.GetComponent<Image>().sprite = clonedSprite;
		clonedImage.GetComponent<Image>().color = paintColor;
		clonedImage.GetComponent<RectTransform>().anchorMin = new Vector2(0.0f, 0.0f);
		clonedImage.GetComponent<RectTransform>().anchorMax = new Vector2(1.0f, 1.0f);
		clonedImage.GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);

		// Scales pixels to baseArea units, grows the image by 2 units and shifts it back by 1, a
		// one-unit margin per side; with baseArea 1000 wide, w 500, minX 10 and width 11, it is 24
		// wide at x 19.
		clonedImage.GetComponent<RectTransform>().SetHeight(2f + tex.height * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y / h, CoordinateSystem.IgnoreAnchorsAndPivot, false);
		clonedImage.GetComponent<RectTransform>().SetWidth(2f + tex.width * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x / w, CoordinateSystem.IgnoreAnchorsAndPivot, false);
		clonedImage.GetComponent<RectTransform>().SetPosition(new Vector2(minX * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x / w - 1f, minY * baseArea.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y / h - 1f), CoordinateSystem.IgnoreAnchorsAndPivot, false);

		return clonedImage;
	}

	/// <summary>
	/// Returns whether two bytes differ by at most paintThreshold. The XOR swap puts the larger
	/// value in a, so a - b is never negative; with a 100 and b 180 they swap and 80 is compared.
	/// </summary>
	private bool CompareThreshold(byte a, byte b)
	{
		if (a < b)
		{
			a ^= b;
			b ^= a;
			a ^= b;
		}

		return (a - b <= paintThreshold);
	}

	public void DrawPoint(int pixelIndex)
	{
		// The index counts pixels, not bytes.
		fillPixels[pixelIndex] = 255;
	}

	/// <summary>
	/// Replaces the mask and rebuilds maskPixels; the size warning compares baseImageWidth and
	/// baseImageHeight with the texture held before the swap.
	/// </summary>
	private void SetMaskImage(Texture2D newTexture)
	{
		int w = baseImageWidth;
		int h = baseImageHeight;
		if (w != maskTex.width || h != maskTex.height)
		{
			Debug.LogWarning("SetMaskImage: New mask texture size is different from existing canvas texture, could cause problems. Current resolution:" +
											w + "x" + h + " | Mask resolution:" + maskTex.width + "x" + maskTex.height);
		}

		maskTex = newTexture;
		ReadMaskImage();
	}

	/// <summary>
	/// Copies the mask into maskPixels using baseImageWidth and baseImageHeight, so those must be
	/// set first, as Start does. Rows run from y 0 upward in the order the fill indexes them. Each
	/// channel is scaled by 255 and truncated, so 0.5 becomes 127.
	/// </summary>
	private void ReadMaskImage()
	{
		int w = baseImageWidth;
		int h = baseImageHeight;
		maskPixels = new byte[w * h * 4];

		int index = 0;
		Color color;
		for (int j = 0; j < h; j++)
		{
			for (int i = 0; i < w; i++)
			{
				color = maskTex.GetPixel(i, j);

				maskPixels[index + 0] = (byte)((color.r * 255.0f));
				maskPixels[index + 1] = (byte)((color.g * 255.0f));
				maskPixels[index + 2] = (byte)((color.b * 255.0f));
				maskPixels[index + 3] = (byte)((color.a * 255.0f));
				index += 4;
			}
		}
	}

	/// <summary>
	/// Builds an empty Vectrosity line, named baseLineTitle plus a rising counter, stores it in
	/// currentLine and returns its GameObject for undoList. Continuous lines use the style's
	/// LineTexture and Points lines use _currentStampTexture; any other type returns null and
	/// leaves currentLine unchanged.
	/// </summary>
	private GameObject createLine(_LineData lineData, float lineWidth, ref VectorLine currentLine)
	{
		VectorLine newLine;
		if (lineData.lineType == LineType.Continuous)
		{
			newLine = new VectorLine(baseLineTitle + lineIndex++, new List<Vector2>(), lineData.LineTexture, lineWidth, lineData.lineType, lineData.joins);
		}
		else if (lineData.lineType == LineType.Points)
		{
			newLine = new VectorLine(baseLineTitle + lineIndex++, new List<Vector2>(), _currentStampTexture, lineWidth, lineData.lineType);
		}
		else
		{
			return null;
		}

		newLine.textureScale = lineData.TextureScale;
		newLine.continuousTexture = lineData.isContinuousTexture;
		if (lineData.EndCapType != EndCap.None)
		{
			newLine.endCap = lineData.EndCapTitle;
		}
		if (lineData.joins == Joins.Weld)
		{
			// The weld distance limit follows the line width.
			newLine.maxWeldDistance = lineWidth;
		}

		currentLine = newLine;
		// Lets each Draw after a new point update only the end of the line rather than all its
		// points.
		currentLine.endPointsUpdate = 1;

		return newLine.rectTransform.gameObject;
	}

	/// <summary>
	/// True when the finger's screen position lies inside drawAreaLimits; a null camera is what
	/// RectTransformUtility takes for a screen-space overlay canvas.
	/// </summary>
	private bool detectDrawArea(LeanFinger finger)
	{
		Vector2 pointerPosition = finger.ScreenPosition;

		if (!RectTransformUtility.RectangleContainsScreenPoint(drawAreaLimits, pointerPosition, null))
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Each subscription here is undone in OnDisable, so a disabled component gets no touch events.
	/// </summary>
	protected virtual void OnEnable()
	{
		// Hook into the touch events

		LeanTouch.OnFingerTap += OnFingerTap;
		LeanTouch.OnFingerDown += OnFingerDown;
		LeanTouch.OnFingerDrag += OnFingerDrag;
		LeanTouch.OnFingerUp += OnFingerUp;
		LeanTouch.OnMultiDrag += OnFingerMultiDrag;
		LeanTouch.OnFingerHeldDown += OnFingerHeldDown;
	}

	protected virtual void OnDisable()
	{
		LeanTouch.OnFingerTap -= OnFingerTap;
		LeanTouch.OnFingerDown -= OnFingerDown;
		LeanTouch.OnFingerDrag -= OnFingerDrag;
		LeanTouch.OnFingerUp -= OnFingerUp;
		LeanTouch.OnMultiDrag -= OnFingerMultiDrag;
		LeanTouch.OnFingerHeldDown -= OnFingerHeldDown;
	}
	

	/// <summary>
	/// Starts a stroke. draggingFinger is stored before the two-finger and fill checks, so those
	/// touches can still pan in LateUpdate; fill mode returns there because fills happen on tap.
	/// </summary>
	public void OnFingerDown(LeanFinger finger)
	{
		if (gameMode == Mode.NONE) return;

		if (isDialogMode) return;

		if (drawInAction) return;

		if (!detectDrawArea(finger)) return;

		draggingFinger = finger;

		if (LeanTouch.Fingers.Count >= 2) return; // Only for one finger.

		if (gameMode == Mode.FILL) return;

		if (currentLineRef != null) return;   // if no line running.

		Vector2 linePoint = finger.ScreenPosition;

		// Set before the line exists, so LateUpdate stops panning for the whole stroke and later
		// downs are ignored until OnFingerUp.
		drawInAction = true;

		// Fill and none returned earlier, so one of these cases runs, pushing the new line onto
		// undoList with that mode's width.
		switch (gameMode)
		{
			case Mode.BRUSH:
				undoList.Add(createLine(currentLineData, currentBrushWidth, ref currentLineRef));
				break;
			case Mode.ERASER:
				undoList.Add(createLine(currentLineData, currentEraserWidth, ref currentLineRef));
				break;
			case Mode.CUSTOMBRUSH:
				undoList.Add(createLine(currentLineData, currentStampWidth, ref currentLineRef));
				break;
		}

		currentLineRef.SetCanvas(vectorLineCanvas);

		// The eraser paints white rather than removing lines; stamp lines get no color here.
		if (gameMode == Mode.ERASER)
		{
			currentLineRef.color = Color.white;
		}
		else if (gameMode != Mode.CUSTOMBRUSH)
		{
			currentLineRef.color = paintColor;
		}

		if (gameMode == Mode.CUSTOMBRUSH)
		{
			currentLineRef.rectTransform.SetParent(baseArea.transform);
		}
		else
		{
			currentLineRef.rectTransform.SetParent(baseArea.transform);
		}

		// Anchors stretch the line over baseArea; the first point is the raw screen position.
		currentLineRef.rectTransform.anchorMin = new Vector2(0, 0);
		currentLineRef.rectTransform.anchorMax = new Vector2(1f, 1f);
		currentLineRef.points2.Add(linePoint);
		// The next drag's distance is measured from this point.
		previousPosition = linePoint;
	}

	public void OnFingerHeldDown(LeanFinger finger)
	{

	}

	/// <summary>
	/// In fill mode, maps the tap from baseArea's local space into mask pixels and keeps any fill
	/// object for undo; with baseArea 1000 wide and a 500-pixel mask, local x 250 becomes pixel
	/// 125.
	/// </summary>
	public void OnFingerTap(LeanFinger finger)
	{
		if (gameMode == Mode.NONE) return;

		if (isDialogMode) return;

		if (!detectDrawArea(finger)) return;

		Vector2 pointerPosition = finger.ScreenPosition;

		Vector2 localPos;
		if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(baseArea, pointerPosition, null, out localPos))
		{
			canDraw = false;
			return;
		}

		if (gameMode == Mode.FILL)
		{

			Vector2 finalPosition = new Vector2(localPos.x * baseImageWidth / baseArea.rect.width, localPos.y * baseImageHeight / baseArea.rect.height);

			GameObject floodFillObj = FloodFillMaskOnlyWithThreshold((int)finalPosition.x, (int)finalPosition.y);
			if (floodFillObj != null) undoList.Add(floodFillObj);
		}
	}


	/// <summary>
	/// Stamp mode returns first, so a stamp stroke keeps its single point and OnFingerUp turns it
	/// into one stamp. In fill mode a drag only asks LateUpdate to pan.
	/// </summary>
	public void OnFingerDrag(LeanFinger finger)
	{
		if (gameMode == Mode.CUSTOMBRUSH) return;
		if (gameMode == Mode.NONE) return;

		if (isDialogMode) return;

		if (gameMode == Mode.FILL)
		{
			canDrag = true;
			draggingFinger = finger;
			return;
		}
		else if (LeanTouch.Fingers.Count >= 2)
		{
			return;
		}

		draggingFinger = finger;

		if (isDialogMode) return;

		if (!drawInAction) return;

		if (gameMode == Mode.FILL) return;

		if (!detectDrawArea(finger)) return;

		if (currentLineRef == null) return;  // if no line running.

		Vector2 linePoint = finger.ScreenPosition;

		// Squared to match sqrMagnitude without a square root; with minPixelMove 5 the limit is
		// 25, so a move of (3, 4) is dropped and (4, 4), squared length 32, adds a point.
		float distanceLimit = currentLineData.minPixelMove * currentLineData.minPixelMove;

		if ((linePoint - previousPosition).sqrMagnitude > distanceLimit)
		{
			currentLineRef.points2.Add(linePoint);
			// Draw runs on each added point, so the stroke shows while the finger moves.
			currentLineRef.Draw();
			previousPosition = linePoint;
		}
	}


	/// <summary>
	/// Ends the stroke. A line with one point, from a tap without movement, is destroyed and
	/// replaced by a two-point line from LineDataList[2] whose points differ by dotOffset, drawing
	/// a dot.
	/// </summary>
	public void OnFingerUp(LeanFinger finger)
	{
		if (gameMode == Mode.NONE) return;

		if (isDialogMode) return;

		if (currentLineRef != null && currentLineRef.points2.Count == 1)
		{
			// Makes the two points distinct while leaving them on one screen spot.
			Vector2 dotOffset = new Vector2(0.0001f, 0.00001f);

			switch (gameMode)
			{
				case Mode.BRUSH:
				case Mode.ERASER:
					Destroy(undoList[undoList.Count - 1]);
					undoList.RemoveAt(undoList.Count - 1);
					currentLineRef = null;
					// createLine gives Points lines _currentStampTexture, so the dot's texture is
					// swapped in for this call and restored at the end of the case.
					Texture2D _savedStampTexture = _currentStampTexture;
					_currentStampTexture = LineDataList[2].LineTexture;
					// Created at brush width; the width is then set per mode below.
					undoList.Add(createLine(LineDataList[2], currentBrushWidth, ref currentLineRef));
					currentLineRef.SetCanvas(vectorLineCanvas);

					if (gameMode == Mode.ERASER)
					{
						currentLineRef.color = Color.white;
						currentLineRef.lineWidth = currentEraserWidth;
					}
					else
					{
						currentLineRef.color = paintColor;
						currentLineRef.lineWidth = currentBrushWidth;
					}

					currentLineRef.rectTransform.SetParent(baseArea.transform);
					currentLineRef.rectTransform.anchorMin = new Vector2(0, 0);
					currentLineRef.rectTransform.anchorMax = new Vector2(1f, 1f);

					currentLineRef.points2.Add(finger.ScreenPosition);
					currentLineRef.points2.Add(finger.ScreenPosition + dotOffset);
					currentLineRef.Draw();
					_currentStampTexture = _savedStampTexture;
					break;

				case Mode.CUSTOMBRUSH:
					Destroy(undoList[undoList.Count - 1]);
					undoList.RemoveAt(undoList.Count - 1);
					currentLineRef = null;
					// Stamp dots keep the current stamp texture and the stamp width.
					undoList.Add(createLine(LineDataList[2], currentStampWidth, ref currentLineRef));
					currentLineRef.SetCanvas(vectorLineCanvas);

					currentLineRef.rectTransform.SetParent(baseArea.transform);
					currentLineRef.rectTransform.anchorMin = new Vector2(0, 0);
					currentLineRef.rectTransform.anchorMax = new Vector2(1f, 1f);

					currentLineRef.points2.Add(finger.ScreenPosition);
					currentLineRef.points2.Add(finger.ScreenPosition + dotOffset);
					currentLineRef.Draw();
					break;
			}
		}

		// Resets drawing and panning state even when no line was running.
		drawInAction = false;
		currentLineRef = null;
		draggingFinger = null;
		canDrag = false;

		if (gameMode == Mode.FILL) return;
	}


	/// <summary>
	/// Any multi-finger drag lets LateUpdate pan once with the stored finger.
	/// </summary>
	public void OnFingerMultiDrag(Vector2 _vect)
	{
		canDrag = true;
	}


	// Use this for initialization
	void Start()
	{
		// Defaults come from entry 0 of the menu lists, so those lists must be non-empty.
		_currentStampTexture = menuManagerEditor._stampSpriteList[0].texture;
		paintColor = menuManagerEditor._colorList[0];
		// "fromNew" loads only the mask, "fromGallery" also loads a saved drawing, and any other
		// mode loads neither.
		string maskName = PlayerPrefs.GetString("maskName");
		string mode = PlayerPrefs.GetString("mode");

		if ((mode == "fromNew") && (maskName != String.Empty))
		{
			maskTex = Resources.Load<Texture2D>(maskName);
			if (maskTex != null)
			{
				maskArea.GetComponentInParent<RawImage>().texture = maskTex;
				// The size is set before SetMaskImage, because ReadMaskImage sizes maskPixels from
				// it.
				baseImageWidth = maskTex.width;
				baseImageHeight = maskTex.height;
				SetMaskImage(maskTex);
			}
			else
			{
				Debug.LogError("Mask Texture data can not be null");
			}
		}

		// The drawing layer starts empty; only gallery mode puts a texture back.
		baseArea.GetComponentInParent<RawImage>().texture = null;

		if (mode == "fromGallery")
		{
			if (maskName != String.Empty)
			{
				maskTex = Resources.Load<Texture2D>(maskName);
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
			// Saved drawings are read through ES2 from a Gallery folder under persistentDataPath.
			Texture2D drawing = ES2.LoadImage((Application.persistentDataPath + "/Gallery/") + drawingName);
			baseArea.GetComponentInParent<RawImage>().texture = drawing;
		}

		if (LineDataList.Count > 0)
		{
			for (int i = 0; i < LineDataList.Count; i++)
			{
				if (LineDataList[i].EndCapType != EndCap.None)
				{
					// Registers each style's end cap under EndCapTitle, the name createLine later
					// assigns to lines.
					VectorLine.SetEndCap(LineDataList[i].EndCapTitle, LineDataList[i].EndCapType, new Texture2D[] { LineDataList[i].LineTexture, LineDataList[i].EndCapTexture });
				}
			}
			currentLineData = LineDataList[0];
		}
		else
		{
			Debug.LogError("LineDataList can not be empty");
		}

		if (imageToClone == null)
		{
			Debug.LogError("ImageToClone gameobject can not be null");
		}

		draggingFinger = null;
		// The starting position becomes the upper bound of the pan clamp.
		localXOrg = zoomDragHelper.localPosition.x;
		localYOrg = zoomDragHelper.localPosition.y;
	}


	// Update is called once per frame
	protected virtual void LateUpdate()
	{
		// Pans and zooms only while no stroke runs and the stored finger is inside the draw area.
		if (drawInAction) return;
		if (draggingFinger == null) return;
		if (!detectDrawArea(draggingFinger)) return;

		// Multiplies the scale by the pinch factor, clamped between 1 and maxZoomLevel; at scale 2
		// a pinch of 1.5 gives 3.
		if (LeanTouch.PinchScale > 0.0f && LeanTouch.PinchScale != 1.0f)
		{
			// I receive a non zero and not nil scale value when I use pinch, otherwise 1 is handled as the value.
			zoomDragHelper.localScale = new Vector3(
									Mathf.Clamp(zoomDragHelper.localScale.x * LeanTouch.PinchScale, 1.0f, maxZoomLevel),
									Mathf.Clamp((zoomDragHelper.localScale.y * LeanTouch.PinchScale), 1.0f, maxZoomLevel),
									1.0f);

			// x stays between localXOrg minus (scale - 1) times the width and localXOrg; with
			// width 1000 and scale 2 that range is localXOrg - 1000 to localXOrg.
			Vector2 positionHelper = zoomDragHelper.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot, false);
			positionHelper.x += draggingFinger.DeltaScreenPosition.x;
			positionHelper.x = Mathf.Clamp(positionHelper.x, localXOrg - (zoomDragHelper.localScale.x - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x, localXOrg);
			positionHelper.y += draggingFinger.DeltaScreenPosition.y;
			positionHelper.y = Mathf.Clamp(positionHelper.y, localYOrg - (zoomDragHelper.localScale.y - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y, localYOrg);
			zoomDragHelper.SetPosition(positionHelper, CoordinateSystem.IgnoreAnchorsAndPivot, false);
		}
		else if (canDrag && draggingFinger != null)
		{
			Vector2 positionHelper = zoomDragHelper.GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot, false);
			positionHelper.x += draggingFinger.DeltaScreenPosition.x;
			positionHelper.x = Mathf.Clamp(positionHelper.x, localXOrg - (zoomDragHelper.localScale.x - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x, localXOrg);
			positionHelper.y += draggingFinger.DeltaScreenPosition.y;
			positionHelper.y = Mathf.Clamp(positionHelper.y, localYOrg - (zoomDragHelper.localScale.y - 1) * zoomDragHelper.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y, localYOrg);
			zoomDragHelper.SetPosition(positionHelper, CoordinateSystem.IgnoreAnchorsAndPivot, false);
			// Cleared so one drag event moves the view once; the next drag or multi-drag sets it
			// again.
			canDrag = false;
		}
	}

	// Drawing and editing buttons

	public void setNoneMode()
	{
		// NONE makes every touch handler return at once.
		gameMode = Mode.NONE;
	}

	public void setFillMode()
	{
		gameMode = Mode.FILL;
	}

	public void setBrushMode()
	{
		gameMode = Mode.BRUSH;
		// Brush and eraser share LineDataList[0].
		currentLineData = LineDataList[0];
	}

	public void setStampMode()
	{
		gameMode = Mode.CUSTOMBRUSH;
		// Stamps use LineDataList[1], whose line type decides whether createLine uses the stamp
		// texture.
		currentLineData = LineDataList[1];
	}

	public void setEraserMode()
	{
		gameMode = Mode.ERASER;
		// The eraser differs from the brush only by white color and its own width.
		currentLineData = LineDataList[0];
	}

	/// <summary>
	/// Removes the newest line or fill; an empty list does nothing.
	/// </summary>
	public void setUndoOnce()
	{
		if (undoList.Count > 0)
		{
			Destroy(undoList[undoList.Count - 1]);
			undoList.RemoveAt(undoList.Count - 1);
		}
	}

	public void deleteAll()
	{
		// Destroys every drawn object and clears the drawing texture on baseArea; the mask on
		// maskArea stays.
		foreach (GameObject _child in undoList)
		{
			Destroy(_child);
		}

		undoList.Clear();

		baseArea.GetComponentInParent<RawImage>().texture = null;
	}
}
