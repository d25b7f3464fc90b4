/*
 * Turns pointer events on this UI area into static finger events. A press records the time and
 * reports a down; a release within the tap window reports a tap and then an up; drags report only
 * when that event's movement reaches minMovePixel, as multi-drag with two or more touches. All
 * positions come from Input.mousePosition, and the events are static, so every instance raises the
 * same events for the same subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UIWidgets;

public class baseAreaClickManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public delegate void OnFingerDownDelegate(Vector2 fingerPosition);
    public delegate void OnFingerUpDelegate(Vector2 fingerPosition);
    public delegate void OnFingerTapDelegate(Vector2 fingerPosition);
    public delegate void OnFingerDragDelegate(Vector2 fingerDeltaPosition);
    public delegate void OnFingerMultiDragDelegate(Vector2 fingerDeltaPosition);

    public static event OnFingerDownDelegate OnFingerDown;
    public static event OnFingerUpDelegate OnFingerUp;
    public static event OnFingerTapDelegate OnFingerTap;
    public static event OnFingerDragDelegate OnFingerDrag;
    public static event OnFingerMultiDragDelegate OnFingerMultiDrag;

    float initialDownTime = 0;
    /// <summary>
    /// Compared with Time.time: a release within 0.5 s counts as a tap.
    /// </summary>
    float TapDetectTimeInSeconds = 0.50f;
    private int minMovePixel = 10;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnPointerDown(PointerEventData data)
    {
        initialDownTime = Time.time;
        if(OnFingerDown != null)
            OnFingerDown(Input.mousePosition);
    }

    public void OnPointerUp(PointerEventData data)
    {
        // Only elapsed time decides a tap: a press held 0.3 s counts even if the finger moved.
        if (Time.time - initialDownTime <= TapDetectTimeInSeconds)
        {
            if (OnFingerTap != null)
                OnFingerTap(Input.mousePosition);
        }
        if (OnFingerUp != null)
            OnFingerUp(Input.mousePosition);
    }

    public void OnDrag(PointerEventData data)
    {
        if (Input.touchCount >= 2)
        {
            if(OnFingerMultiDrag != null)
            {
                // Squared lengths avoid a square root: with minMovePixel 10, a delta of (6, 8)
                // gives 100 and passes, while (6, 7) gives 85 and is dropped rather than added up.
                if ( 
                    (data.delta.x * data.delta.x + data.delta.y * data.delta.y)
                      >= (minMovePixel * minMovePixel)) 
                {
                    OnFingerMultiDrag(data.delta);
                }
            }
        }
        else
        {
            if(OnFingerDrag != null) 
            {
                if ( 
                    (data.delta.x * data.delta.x + data.delta.y * data.delta.y)
                      >= (minMovePixel * minMovePixel)) 
                {
                    OnFingerDrag(data.delta);
                }
            }
        }

    }

}
