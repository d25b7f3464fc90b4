/*
 * Connects the editor's tool toggles, size toggles and dialog buttons to the _drawManager, and
 * shows or hides the option dialogs that belong to each tool. Start registers listeners that first
 * set the draw manager's mode or width, then call decideTransitions with the control that fired.
 * decideTransitions, the Escape handler and the public hide methods all read and write one set of
 * private bool flags that record which dialogs are open. Each time one of these closes a dialog,
 * it clears the matching flag and usually calls resetDialogMode. Before opening the delete-all
 * dialog, the current game mode is saved so that restoreGameMode can bring it back later.
 */
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using UnityEngine;
using UnityEngine.UI;

public class _editorMenuManager : MonoBehaviour {
    /// <summary>
    /// Names the control that started a call to decideTransitions, which picks a branch from it.
    /// </summary>
    private enum _actionSource {
        FILL_BUTTON,
        BRUSH_BUTTON,
        STAMP_BUTTON,
        ERASER_BUTTON,
        DELETE_ALL_BUTTON,
        SHARE_BUTTON
    }

    public _drawManager drawManager;

    /*Buttons for draw tools*/
    public Toggle _FF_Button;
    public Toggle _Brush_Button;
    public Toggle _Stamp_Button;
    public Toggle _Eraser_Button;

    public Image _subStamp01;
    public Image _subStamp02;
    public Image _subStamp03;
    public Image _subStamp04;

    /// <summary>
    /// These flags are the only record of which dialogs are transitioned in, because
    /// TransitionHelper is never asked for their state. Every TransitionIn or TransitionOut call
    /// below is paired with setting or clearing one of them.
    /// </summary>
    private bool isBrushOptionsOn;
    private bool isStampOptionsOn;
    private bool isStampSubOptionsOn;
    private bool isEraserOptionsOn;

    /*Editor Dialogs*/
    public GameObject _BrushOptionsDialog;
    public GameObject _EraserOptionsDialog;
    public GameObject _StampOptionsDialog;
    public GameObject _StampSubOptionsDialog;

    /*Buttons for dialog triggers*/
    public Button _deleteAllButton;
    public Button _shareButton;

    private bool isDeleteAllOptionsOn;
    private bool isShareOptionsOn;

    public GameObject _DeleteAllOptionsDialog;
    public GameObject _ShareOptionsDialog;

    /// <summary>
    /// The game mode saved when the delete-all dialog opens. It starts as FILL, so restoring before
    /// any delete-all press selects fill mode.
    /// </summary>
    private _drawManager.Mode previousGameMode = _drawManager.Mode.FILL;

    //brush option buttons for altering brush width/mode
    public Toggle _brushSize01;
    public Toggle _brushSize02;
    public Toggle _brushSize03;
    public Toggle _brushSize04;

    //eraser option buttons for altering eraser width/mode
    public Toggle _eraserSize01;
    public Toggle _eraserSize02;
    public Toggle _eraserSize03;
    public Toggle _eraserSize04;


    public Toggle _stampSize01;
    public Toggle _stampSize02;
    public Toggle _stampSize03;
    public Toggle _stampSize04;

    /// <summary>
    /// The stamp image last passed to implementStampSelect. It tells whether a repeated pick should
    /// toggle the sub-options dialog or keep it open.
    /// </summary>
    private Image _previousStampImage;




    // Use this for initialization
    void Start() {
        // Each tool listener ignores isOn, so it runs when its toggle turns off as well as when it
        // turns on. The mode is set before the dialogs are rearranged.
        _FF_Button.onValueChanged.AddListener((bool isOn) => {
            drawManager.setFillMode();
            decideTransitions(_actionSource.FILL_BUTTON);
        });
        _Brush_Button.onValueChanged.AddListener((bool isOn) => {
            drawManager.setBrushMode();
            decideTransitions(_actionSource.BRUSH_BUTTON);
        });
        _Stamp_Button.onValueChanged.AddListener((bool isOn) => {
            drawManager.setStampMode();
            decideTransitions(_actionSource.STAMP_BUTTON);
        });
        _Eraser_Button.onValueChanged.AddListener((bool isOn) => {
            drawManager.setEraserMode();
            decideTransitions(_actionSource.ERASER_BUTTON);
        });
        _deleteAllButton.onClick.AddListener(() => {
            decideTransitions(_actionSource.DELETE_ALL_BUTTON);
        });
        _shareButton.onClick.AddListener(() => {
            decideTransitions(_actionSource.SHARE_BUTTON);
        });
        // Defaults are the first entry of each size list. The eraser takes its starting width from
        // BrushLineSizeData, not from a list of its own.
        drawManager.setCurrentBrushWidth(drawManager.BrushLineSizeData[0]);
        drawManager.setCurrentEraserWidth(drawManager.BrushLineSizeData[0]);
        drawManager.setCurrentStampWidth(drawManager.StampLineSizeData[0]);
        // Size toggles 01 to 04 map to list indexes 0 to 3. The matching size list therefore needs
        // at least four entries.
        _brushSize01.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentBrushWidthFromList(0);
        });
        _brushSize02.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentBrushWidthFromList(1);
        });
        _brushSize03.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentBrushWidthFromList(2);
        });
        _brushSize04.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentBrushWidthFromList(3);
        });
        _eraserSize01.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentEraserWidthFromList(0);
        });
        _eraserSize02.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentEraserWidthFromList(1);
        });
        _eraserSize03.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentEraserWidthFromList(2);
        });
        _eraserSize04.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentEraserWidthFromList(3);
        });
        _stampSize01.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentStampWidthFromList(0);
        });
        _stampSize02.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentStampWidthFromList(1);
        });
        _stampSize03.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentStampWidthFromList(2);
        });
        _stampSize04.onValueChanged.AddListener((bool isOn) => {
            drawManager.setCurrentStampWidthFromList(3);
        });
    }

    void OnDestroy() {
        // RemoveAllListeners clears every runtime listener on these events, not only the ones
        // Start added.
        _FF_Button.onValueChanged.RemoveAllListeners();
        _Brush_Button.onValueChanged.RemoveAllListeners();
        _Stamp_Button.onValueChanged.RemoveAllListeners();
        _Eraser_Button.onValueChanged.RemoveAllListeners();
        _deleteAllButton.onClick.RemoveAllListeners();
        _shareButton.onClick.RemoveAllListeners();
        _brushSize01.onValueChanged.RemoveAllListeners();
        _brushSize02.onValueChanged.RemoveAllListeners();
        _brushSize03.onValueChanged.RemoveAllListeners();
        _brushSize04.onValueChanged.RemoveAllListeners();
        _eraserSize01.onValueChanged.RemoveAllListeners();
        _eraserSize02.onValueChanged.RemoveAllListeners();
        _eraserSize03.onValueChanged.RemoveAllListeners();
        _eraserSize04.onValueChanged.RemoveAllListeners();
        _stampSize01.onValueChanged.RemoveAllListeners();
        _stampSize02.onValueChanged.RemoveAllListeners();
        _stampSize03.onValueChanged.RemoveAllListeners();
        _stampSize04.onValueChanged.RemoveAllListeners();
    }

    private void FixedUpdate() {
        // GetKey stays true for as long as Escape is held, so implementEscKey runs on every fixed
        // step until the key is released.
        if (Input.GetKey(KeyCode.Escape)) {
            implementEscKey(); //use for any and all ESC based state resets
        }
    }

    /**
     * Used for handling any and all ESC based state resets
     */
    private void implementEscKey() {
        // Brush, eraser, stamp sub-options, delete-all and share dialogs are closed here. The
        // stamp options dialog and its flag are left as they are.
        if (isBrushOptionsOn) {
            TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
            isBrushOptionsOn = false;
        }
        if (isEraserOptionsOn) {
            TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
            isEraserOptionsOn = false;
        }
        if (isStampSubOptionsOn) {
            TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
            isStampSubOptionsOn = false;
        }
        if (isDeleteAllOptionsOn) {
            TransitionHelper.TransitionOut(_DeleteAllOptionsDialog, null);
            isDeleteAllOptionsOn = false;
            // Only closing the delete-all dialog restores the mode saved when it opened. The share
            // dialog never changed the mode, so it has nothing to restore.
            restoreGameMode();
        }
        if (isShareOptionsOn) {
            TransitionHelper.TransitionOut(_ShareOptionsDialog, null);
            isShareOptionsOn = false;
        }
        // Runs on every Escape step, even when no dialog was open.
        drawManager.resetDialogMode();
    }

    /**
     * Sets internal flags for sub dialog for stamp
     */
    private void setStampSubDialogIndicatorON() {
        isStampSubOptionsOn = true;
    }

    /**
     * Sets internal flags for sub dialog for stamp
     */
    private void setStampSubDialogIndicatorOFF() {
        isStampSubOptionsOn = false;
    }

    /// <summary>
    /// Closes the given dialog unconditionally and clears the flag whose dialog matches by
    /// reference. Any other object, including _StampOptionsDialog, is closed with no flag changed
    /// and no call to resetDialogMode.
    /// </summary>
    public void forceHideDialog(GameObject _dialogToHide) {
        TransitionHelper.TransitionOut(_dialogToHide, null);
        if (_dialogToHide == _BrushOptionsDialog) {
            isBrushOptionsOn = false;
        }
        if (_dialogToHide == _EraserOptionsDialog) {
            isEraserOptionsOn = false;
        }
        if (_dialogToHide == _StampSubOptionsDialog) {
            isStampSubOptionsOn = false;
        }
        if (_dialogToHide == _DeleteAllOptionsDialog) {
            isDeleteAllOptionsOn = false;
        }
        if (_dialogToHide == _ShareOptionsDialog) {
            isShareOptionsOn = false;
        }
    }

    /**
     * Forces hide of dialogs related to drawing tools
     */
    public void forceHideAllOpen() {
        // Closes only the three tool option dialogs. The stamp options, delete-all and share
        // dialogs stay open, and resetDialogMode runs even when nothing was closed.
        if (isBrushOptionsOn) {
            TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
            isBrushOptionsOn = false;
        }
        if (isEraserOptionsOn) {
            TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
            isEraserOptionsOn = false;
        }
        if (isStampSubOptionsOn) {
            TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
            isStampSubOptionsOn = false;
        }
        drawManager.resetDialogMode();
    }

    /**
     * Function for those drawing related buttons where they have similar behavior
     */
    private void decideTransitions(_actionSource actionSource) {
        // The mode is saved before setNoneMode, so previousGameMode keeps the tool that was active
        // and not the none mode.
        if (actionSource == _actionSource.DELETE_ALL_BUTTON) {
            previousGameMode = drawManager.gameMode;
            drawManager.setNoneMode();
            if (isBrushOptionsOn) {
                TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
                isBrushOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isEraserOptionsOn) {
                TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
                isEraserOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            }
            // The delete-all dialog opens even if it is already open, and setDialogMode runs after
            // the resets above, so the manager ends up in dialog mode.
            TransitionHelper.TransitionIn(_DeleteAllOptionsDialog, null);
            isDeleteAllOptionsOn = true;
            drawManager.setDialogMode();
        }
        // Same as delete-all, except that the game mode is neither saved nor changed.
        if (actionSource == _actionSource.SHARE_BUTTON) {
            if (isBrushOptionsOn) {
                TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
                isBrushOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isEraserOptionsOn) {
                TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
                isEraserOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            }
            TransitionHelper.TransitionIn(_ShareOptionsDialog, null);
            isShareOptionsOn = true;
            drawManager.setDialogMode();
        }
        // Fill has no options dialog, so choosing it only closes whichever tool dialogs are open,
        // including the stamp options dialog.
        if (actionSource == _actionSource.FILL_BUTTON) {
            //close dialog if open,
            if (isBrushOptionsOn) {
                TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
                isBrushOptionsOn = false;
                drawManager.resetDialogMode();
            }
            //close dialog if open,
            if (isEraserOptionsOn) {
                TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
                isEraserOptionsOn = false;
                drawManager.resetDialogMode();
            }
            //close dialog if open,
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isStampOptionsOn) {
                TransitionHelper.TransitionOut(_StampOptionsDialog, null);
                isStampOptionsOn = false;
                drawManager.resetDialogMode();
            }
        }
        // The brush dialog toggles: a second press on the brush button closes it. Opening it does
        // not call setDialogMode. For example, with the eraser dialog open, a brush press opens
        // the brush dialog and closes the eraser dialog, and that close calls resetDialogMode.
        if (actionSource == _actionSource.BRUSH_BUTTON) {
            //close dialog if open,
            if (isBrushOptionsOn) {
                TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
                isBrushOptionsOn = false;
                drawManager.resetDialogMode();
            } else {
                TransitionHelper.TransitionIn(_BrushOptionsDialog, null);
                isBrushOptionsOn = true;
            }
            //close dialog if open,
            if (isEraserOptionsOn) {
                TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
                isEraserOptionsOn = false;
                drawManager.resetDialogMode();
            }
            //close dialog if open,
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isStampOptionsOn) {
                TransitionHelper.TransitionOut(_StampOptionsDialog, null);
                isStampOptionsOn = false;
                drawManager.resetDialogMode();
            }
        }
        // Mirrors the brush branch: the eraser dialog toggles first, then the brush and stamp
        // dialogs are closed.
        if (actionSource == _actionSource.ERASER_BUTTON) {
            //close dialog if open,
            if (isEraserOptionsOn) {
                TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
                isEraserOptionsOn = false;
                drawManager.resetDialogMode();
            } else {
                TransitionHelper.TransitionIn(_EraserOptionsDialog, null);
                isEraserOptionsOn = true;
            }
            //close dialog if open,
            if (isBrushOptionsOn) {
                TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
                isBrushOptionsOn = false;
                drawManager.resetDialogMode();
            }
            //close dialog if open,
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            }
            if (isStampOptionsOn) {
                TransitionHelper.TransitionOut(_StampOptionsDialog, null);
                isStampOptionsOn = false;
                drawManager.resetDialogMode();
            }
        }
        // The sub-options dialog toggles with each stamp press, while the stamp options dialog is
        // only ever opened here. Fill, brush, eraser or delete-all is what closes it.
        if (actionSource == _actionSource.STAMP_BUTTON) {
            //close dialog if open,
            if (isBrushOptionsOn) {
                TransitionHelper.TransitionOut(_BrushOptionsDialog, null);
                isBrushOptionsOn = false;
                drawManager.resetDialogMode();
            }
            //close dialog if open,
            if (isEraserOptionsOn) {
                TransitionHelper.TransitionOut(_EraserOptionsDialog, null);
                isEraserOptionsOn = false;
                drawManager.resetDialogMode();
            }
            // For example, the first stamp press opens both dialogs. A second press closes only
            // the sub-options dialog and calls resetDialogMode, leaving the stamp options dialog
            // on screen.
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            } else {
                TransitionHelper.TransitionIn(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = true;
            }
            if (!isStampOptionsOn) {
                TransitionHelper.TransitionIn(_StampOptionsDialog, null);
                isStampOptionsOn = true;
            }
        }
    }

    /// <summary>
    /// All four sub-stamp previews take the chosen sprite whether or not the selection changed.
    /// </summary>
    public void implementStampSelect(Image _selectedStampImage) {
        _subStamp01.sprite = _selectedStampImage.sprite;
        _subStamp02.sprite = _selectedStampImage.sprite;
        _subStamp03.sprite = _selectedStampImage.sprite;
        _subStamp04.sprite = _selectedStampImage.sprite;
        // Picking the same image again toggles the sub-options dialog. For example, pick A opens
        // it, pick A again closes it, and pick B then reopens it and records B.
        if (_previousStampImage == _selectedStampImage) {
            if (isStampSubOptionsOn) {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = false;
                drawManager.resetDialogMode();
            }
            else {
                TransitionHelper.TransitionIn(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = true;
            }
        }
        else {
            _previousStampImage = _selectedStampImage;
            // A different image keeps the dialog open rather than toggling it, so switching stamps
            // never hides the options.
            if (!isStampSubOptionsOn) { 
                TransitionHelper.TransitionIn(_StampSubOptionsDialog, null);
                isStampSubOptionsOn = true;
            }
        }
    }

    /// <summary>
    /// Assigns gameMode directly instead of calling the setXMode methods. A saved NONE is ignored,
    /// which leaves the current mode as it is.
    /// </summary>
    public void restoreGameMode() {
        if (previousGameMode != _drawManager.Mode.NONE) {
            drawManager.gameMode = previousGameMode;
        }
    }
}
