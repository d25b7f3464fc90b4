/*
 * Colors a swatch from menuManagerEditor._colorList2 by its sibling index; when the parent Toggle
 * turns on, that color becomes drawManager.paintColor, and OnDestroy clears the Toggle's
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class _colorToggleHelper : MonoBehaviour
{
	public Image _colorImage;
	public _drawManager drawManager;
	public commonListsHelper menuManagerEditor;

	void Start()
	{
		_colorImage.color = menuManagerEditor._colorList2[this.transform.GetSiblingIndex()];
		this.GetComponentInParent<Toggle>().onValueChanged.AddListener(delegate(bool isOn) {
			if (isOn) {
				drawManager.paintColor = _colorImage.color;
			}
		});
	}

		void OnDestroy()
		{
			if(this.GetComponentInParent<Toggle>()!=null)
			{
				this.GetComponentInParent<Toggle>().onValueChanged.RemoveAllListeners();
			}
		}
}
