/*
 * Logs where a press lands on this Image's sprite texture and the colour of that pixel; it changes
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class fillGameObjectHelper : MonoBehaviour, IPointerDownHandler
{
	public void OnPointerDown(PointerEventData eventData)
	{
		var rect = GetComponent<RectTransform>();
		var texture = GetComponent<UnityEngine.UI.Image>().sprite.texture;
		Vector2 localClick;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, null, out localClick);
		// The local point is measured from the pivot; the texture's pixels start at the bottom-left.
		localClick.x += rect.pivot.x * rect.rect.width;
		localClick.y += rect.pivot.y * rect.rect.height;
		// Scales rect units to texture pixels: after the shift, point (50, 25) in a 200x100 rect
		// with a 400x200 texture becomes pixel (100, 50).
		localClick.x *= texture.width / rect.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x;
		localClick.y *= texture.height / rect.GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y;

		Debug.Log(eventData.position.ToString());
		Debug.Log(localClick.ToString());

		Debug.Log(gameObject.name + " clicked.");
		Color hitColor = texture.GetPixel((int)localClick.x, (int)localClick.y);
		Debug.Log("HitColor: " + hitColor.ToString());
	}
}
