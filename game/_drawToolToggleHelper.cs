/*
 * Resets the draw manager's dialog mode whenever the Toggle on this object or a parent is switched
 * on. OnDestroy clears every runtime listener on that Toggle, not only the one added here.
 */
using UnityEngine;
using UnityEngine.UI;

public class _drawToolToggleHelper : MonoBehaviour {
    public _drawManager drawManager;
    public commonListsHelper menuManagerEditor;
    public _drawManager.Mode mode;

    // Use this for initialization
    void Start() {
        Toggle toggle = GetComponentInParent<Toggle>();
        toggle.onValueChanged.AddListener((bool isOn) => {
            if (isOn) {
                drawManager.resetDialogMode();
            }
        });
    }

    void OnDestroy() {
        if (GetComponentInParent<Toggle>() != null) {
            GetComponentInParent<Toggle>().onValueChanged.RemoveAllListeners();
        }
    }
}
