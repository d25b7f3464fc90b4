using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The toggle's sibling position picks its colour, so toggle order must match the colour list
/// order.
/// </summary>
public class ColorToggleHelper : MonoBehaviour
{
    public Image _colorImage = null;
    public MainGameManager mainGameManager = null;
    // Start is called before the first frame update
    void Start()
    {
        _colorImage.color = mainGameManager._colorList[transform.GetSiblingIndex()];
        // Only the turn-on event acts; turning a toggle off does nothing here.
        GetComponentInParent<Toggle>().onValueChanged.AddListener((isOn) => { if (isOn) { mainGameManager.DrawManager.PaintColor = _colorImage.color; } });
    }

    private void OnDestroy()
    {
        if (GetComponentInParent<Toggle>() != null)
            GetComponentInParent<Toggle>().onValueChanged.RemoveAllListeners();
    }
}
