using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using UnityEngine;


public class _editorSceneEscapeKeyHelper : MonoBehaviour {

    /// <summary>
    /// Indicates state of active dialog
    /// </summary>
    private GameObject activeDialog;

    /// <summary>
    /// Place holder for ESC key event handler
    /// </summary>
    private static OnEscKeyPressedEditor od;

    /// <summary>
    /// Custom ESC key event for this module
    /// </summary>
    public event OnEscKeyPressedEditor OnEscKeyPressed = delegate { };

    // Use this for initialization
    void Start () {
        // Start subscribes a new delegate and OnDestroy removes an equal one; delegates match by
        // target and method, so the same handler is removed.
        OnEscKeyPressed += new OnEscKeyPressedEditor(implementEscKey);
	}

    /// <summary>
    /// Escape held over several physics steps raises the event each step; after the first step the
    /// handler returns early because no dialog is set.
    /// </summary>
    private void FixedUpdate() {
        if (Input.GetKey(KeyCode.Escape)) {
            OnEscKeyPressed();
        }
    }

    void OnDestroy () {
        OnEscKeyPressed -= new OnEscKeyPressedEditor(implementEscKey);
    }

    /// <summary>
    /// Hides active dialog that is set as open
    /// </summary>
    private void implementEscKey() {
        if (activeDialog == null) {
            //do nothing, there is no active dialog leave early
            return;
        }
        TransitionHelper.TransitionOut(activeDialog, null);
        activeDialog = null;
    }

    /// <summary>
    /// Sets active dialog, when empty, we assume no dialog is open, handles null
    /// </summary>
    /// <param name="_newDialog"> The new Dialog Game Object</param>
    public void setActiveDialog(GameObject _newDialog) {
        // Both branches store the argument, so passing null simply marks that no dialog is open.
        if (_newDialog != null) {
            activeDialog = _newDialog;
        } else {
            activeDialog = null;
        }
    }
}
