/*
 * Shows one stamp sprite on a toggle and, when that toggle turns on, makes that sprite the current
 * stamp.
 */
using UnityEngine;
using UnityEngine.UI;

public class StampToggleHelper : MonoBehaviour
{
    public Image _stampImage = null;
    public MainGameManager mainGameManager = null;
    // Start is called before the first frame update
    void Start()
    {
        _stampImage.sprite = mainGameManager._stampSpriteList[transform.GetSiblingIndex()];
        if (transform.GetSiblingIndex() == 0)
        {
            // The first stamp starts selected; the listener is added only afterwards, so this does
            // not run the selection callback.
            GetComponentInParent<Toggle>().isOn = true;
        }
        GetComponentInParent<Toggle>().onValueChanged.AddListener((isOn) => { if (isOn) { mainGameManager.DrawManager.CurrentStampTexture = _stampImage.sprite; mainGameManager.implementStampSelect(_stampImage); } });
    }

    private void OnDestroy()
    {
        if (GetComponentInParent<Toggle>() != null)
            GetComponentInParent<Toggle>().onValueChanged.RemoveAllListeners();
    }
}
