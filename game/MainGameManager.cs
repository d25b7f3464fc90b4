/*
 * Runs the drawing screen's UI. Start finds the scene's DrawManager and gives it the first colour,
 * stamp, size and width entries. It also clones the colour and stamp toggles and wires the tool,
 * size, dialog and tutorial controls to handlers. Tool toggles set DrawManager.DrawMode and open
 * or close option dialogs, which the is...OptionsOn flags track. The Disable... properties lock
 * canvas groups and, after a 0.3 s delay, DrawManager.CanDraw. Saving and sharing run as timed
 * chains: the camera is switched on, snapshotWithDelay2 captures a half-size image, and on the
 * save path snapshotWithDelay writes the gallery PNG, the share PNG and the stamp layout, then may
 * load the main scene.
 */
using AdvancedInspector;
using FlipWebApps.BeautifulTransitions.Scripts.Transitions;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using RTEditor;
using System;
using VacuumShaders.TextureExtensions;

/// <summary>
/// Start and the snapshot methods find many scene objects by name, such as DrawManager, the stamp
/// and width toggles, maskArea and stampsContainerEditor, and most of them are used without a null
/// check, so a missing one throws when its component is read.
/// </summary>
[AdvancedInspector]
public class MainGameManager : MonoBehaviour {

    /// <summary>
    /// Start sets this by looking up the object named DrawManager, so any value set in the
    /// inspector is replaced.
    /// </summary>
    [HideInInspector]
    public DrawManager DrawManager;

    /// <summary>
    /// Brush and eraser share this array: index 0 is the starting width of both, and the four width
    /// toggles of each tool read indices 0 to 3, so it needs at least four entries.
    /// </summary>
    [Group("Script Arrays")]
    [Inspect]
    public int[] BrushLineSizeData;
    /// <summary>
    /// Index 0 is the starting stamp size and the four stamp size toggles read indices 0 to 3, so
    /// at least four entries are needed.
    /// </summary>
    [Group("Script Arrays")]
    [Inspect]
    public float[] _stampSizeData;
    /// <summary>
    /// Index 0 becomes the starting paint colour and must exist; Start clones one extra colour
    /// toggle for each entry after the first.
    /// </summary>
    [Group("Script Arrays")]
    [Inspect]
    public List<Color> _colorList = new List<Color>();
    /// <summary>
    /// Index 0 is the starting stamp, and later null entries get no button. Saved stamps store
    /// their sprite's position in this list, so reordering the list changes which sprite a saved
    /// index refers to.
    /// </summary>
    [Group("Script Arrays")]
    [Inspect]
    public List<Sprite> _stampSpriteList = new List<Sprite>();

    /// <summary>
    /// Template toggle that stands for the first colour; the clones are placed under the same
    /// parent.
    /// </summary>
    [Group("Clones")]
    [Inspect]
    public GameObject _colorToggle;
    [Group("Clones")]
    [Inspect]
    public GameObject _stampButton;

    [Group("Draw Tools Helper")]
    [Inspect]
    public Toggle _FF_Button;
    [Group("Draw Tools Helper")]
    [Inspect]
    public Toggle _Brush_Button;
    [Group("Draw Tools Helper")]
    [Inspect]
    public Toggle _Stamp_Button;
    [Group("Draw Tools Helper")]
    [Inspect]
    public Toggle _Eraser_Button;

    
    /// <summary>
    /// Four preview images that implementStampSelect sets to the sprite of the stamp just picked.
    /// </summary>
    private Image _subStamp01,_subStamp02,_subStamp03,_subStamp04;
    private Toggle _stampSubToggle1, _stampSubToggle2, _stampSubToggle3, _stampSubToggle4;
    private Toggle eraserWidthToggle1, eraserWidthToggle2, eraserWidthToggle3, eraserWidthToggle4;
    private Toggle brushWidthToggle1, brushWidthToggle2, brushWidthToggle3, brushWidthToggle4;

    /// <summary>
    /// Each flag records whether its dialog was last transitioned in. Handlers check it before a
    /// transition so that a dialog is not sent in or out twice, and every change to a flag comes
    /// with the matching TransitionIn or TransitionOut call.
    /// </summary>
    private bool isBrushOptionsOn = false, isStampOptionsOn = false, isStampSubOptionsOn = false, isEraserOptionsOn = false;

    [Group("Draw Tools Helper")]
    [Inspect]
    public GameObject _BrushOptionsDialog;
    [Group("Draw Tools Helper")]
    [Inspect]
    public GameObject _EraserOptionsDialog;
    [Group("Draw Tools Helper")]
    [Inspect]
    public GameObject _StampOptionsDialog;
    [Group("Draw Tools Helper")]
    [Inspect]
    public GameObject _StampSubOptionsDialog;

    [Group("Delete All Helper")]
    [Inspect]
    public GameObject deleteStampContainer;
    [Group("Delete All Helper")]
    [Inspect]
    public GameObject baseForFillLine;
    [Group("Delete All Helper")]
    [Inspect]
    public GameObject baseForStamps;

    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _deleteAllButton;
    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _DA_BtnNO;
    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _DA_BtnYES;

    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _shareButton;
    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _SD_Close;

    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _HomeButton;
    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _undoButton;
    [Group("Modal Dialogs Helper")]
    [Inspect]
    public Button _SaveButton;

    /// <summary>
    /// Set when the delete-all or share dialog opens; implementEscKey reads them to decide which
    /// dialog to close.
    /// </summary>
    private bool isDeleteAllOptionsOn = false, isShareOptionsOn = false;

    [Group("Modal Dialogs Helper")]
    [Inspect]
    public GameObject _DeleteAllOptionsDialog;
    [Group("Modal Dialogs Helper")]
    [Inspect]
    public GameObject _ShareOptionsDialog;

    /// <summary>
    /// Backing flag that setDM_CanDraw reads when the delayed call fires.
    /// </summary>
    bool _disableMainPanel = false;
    /// <summary>
    /// Locks or unlocks the main, editor and tools canvas groups together. It writes the editor and
    /// tools groups directly, so setting it to false re-enables those groups even if
    /// DisableEditorArea or DisableToolsArea was last set to true.
    /// </summary>
    public bool DisableMainPanel
    {
        get { return _disableMainPanel; }
        set
        {
            _disableMainPanel = value;
            CG_MainPanel.blocksRaycasts = !value;
            CG_MainPanel.interactable = !value;
            CG_EditorArea.blocksRaycasts = !value;
            CG_EditorArea.interactable = !value;
            CG_ToolsArea.blocksRaycasts = !value;
            CG_ToolsArea.interactable = !value;
            // CanDraw follows 0.3 s later and reads the field at that moment. If the value is set
            // to true and then to false 0.1 s later, both delayed calls read false and CanDraw
            // ends true. setDE_CanDraw writes the same CanDraw, so the last delayed call to run
            // decides it.
            Invoke("setDM_CanDraw", 0.3F);  
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming this method breaks the string above without a
    /// compile error.
    /// </summary>
    void setDM_CanDraw()
    {        
        DrawManager.CanDraw = !_disableMainPanel;
    }

    /// <summary>
    /// Touches only the editor canvas group; drawing is blocked through CanDraw after the same 0.3
    /// s delay.
    /// </summary>
    bool _disableEditorArea = false;
    public bool DisableEditorArea
    {
        get { return _disableEditorArea; }
        set
        {
            _disableEditorArea = value;
            CG_EditorArea.blocksRaycasts = !value;
            CG_EditorArea.interactable = !value;
            Invoke("setDE_CanDraw", 0.3F);
        }
    }

    /// <summary>
    /// Also called by name through Invoke, from the DisableEditorArea setter.
    /// </summary>
    void setDE_CanDraw()
    {
       DrawManager.CanDraw = !_disableEditorArea;
    }

    /// <summary>
    /// Changes only the tools canvas group and leaves CanDraw as it is.
    /// </summary>
    bool _disableToolsArea = false;
    public bool DisableToolsArea
    {
        get { return _disableToolsArea; }
        set
        {
            _disableToolsArea = value;
            CG_ToolsArea.blocksRaycasts = !value;
            CG_ToolsArea.interactable = !value;
        }
    }

    bool _disableStampsArea = false;
    public bool DisableStampsArea
    {
        get { return _disableStampsArea; }
        set
        {
            _disableStampsArea = value;
            CG_StampsArea.blocksRaycasts = !value;
            CG_StampsArea.interactable = !value;
            // The delete container is hidden whenever the stamps area is locked, so it is visible
            // only while stamps can be used.
            deleteStampContainer.SetActive(!value);

        }
    }

    /// <summary>
    /// The four canvas groups the Disable properties drive. They must be assigned before Start
    /// runs, because Start sets DisableEditorArea and DisableStampsArea.
    /// </summary>
    [Group("Canvas Group Management")]
    [Inspect]
    public CanvasGroup CG_MainPanel;
    [Group("Canvas Group Management")]
    [Inspect]
    public CanvasGroup CG_EditorArea;
    [Group("Canvas Group Management")]
    [Inspect]
    public CanvasGroup CG_ToolsArea;
    [Group("Canvas Group Management")]
    [Inspect]
    public CanvasGroup CG_StampsArea;


    [Group("Tutorial Dialog Helper")]
    [Inspect]
    public GameObject TutorialWindow;
    [Group("Tutorial Dialog Helper")]
    [Inspect]
    public Toggle tutorialToggle;
    [Group("Tutorial Dialog Helper")]
    [Inspect]
    public Button tutorialClose;

    /// <summary>
    /// Last image passed to implementStampSelect. It is compared by reference to tell a repeat
    /// click from a new stamp, and it starts null, so the first pick counts as new.
    /// </summary>
    Image _previousStampImage;

    /// <summary>
    /// The tutorial branch sets DisableEditorArea before DrawManager is looked up. This works
    /// because setDE_CanDraw runs 0.3 s later, after the lookup further down.
    /// </summary>
    private void Start()
    {
        // GetString returns an empty string for a missing key, so these lines replace the
        // inspector defaults of _Caption and _Message even when nothing was stored.
        _Caption = PlayerPrefs.GetString("shareCaptionText");
        _Message = PlayerPrefs.GetString("shareMessageText");

        // Logs the device's system memory size in megabytes.
        Debug.Log(SystemInfo.systemMemorySize);

        // The tutorial is shown only when the stored flag is true. It defaults to true when the
        // key has never been written, so a first start shows it.
        bool _showTutorial = ObscuredPrefs.GetBool("ShowTutorial", true);
        if (_showTutorial)
        {
            TutorialWindow.SetActive(true);
            DisableEditorArea = true;
            DisableToolsArea = true;
        }
        else
        {
            TutorialWindow.SetActive(false);
            DisableEditorArea = false;
            DisableToolsArea = false;
        }

        // Ticking the toggle stores false, so later starts skip the tutorial; unticking it stores
        // true again.
        tutorialToggle.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
            {
                ObscuredPrefs.SetBool("ShowTutorial", false);
            }
            else
            {
                ObscuredPrefs.SetBool("ShowTutorial", true);
            }
        });

        tutorialClose.onClick.AddListener(() =>
        {
            TutorialWindow.SetActive(false);
            DisableEditorArea = false;
            DisableToolsArea = false;
        });

        // Find returns only an active object, so a missing or inactive DrawManager makes the
        // GetComponent call throw.
        DrawManager = GameObject.Find("DrawManager").GetComponent<DrawManager>();
        DrawManager.PaintColor = _colorList[0];
        DrawManager.DrawMode = DrawMode.FILL;
        DrawManager.CurrentStampSize = _stampSizeData[0];
        DrawManager.CurrentBrushWidth = BrushLineSizeData[0];
        DrawManager.CurrentEraserWidth = BrushLineSizeData[0];
        DrawManager.CurrentStampTexture = _stampSpriteList[0];
        // Fill is the starting mode, so the stamps area starts locked, as the fill handler would
        // leave it.
        DisableStampsArea = true;
        //--------------------------------------------------
        _subStamp01 = GameObject.Find("stampImage01").GetComponent<Image>();
        _subStamp02 = GameObject.Find("stampImage02").GetComponent<Image>();
        _subStamp03 = GameObject.Find("stampImage03").GetComponent<Image>();
        _subStamp04 = GameObject.Find("stampImage04").GetComponent<Image>();
        _stampSubToggle1 = GameObject.Find("stampSubToggle01").GetComponent<Toggle>();
        _stampSubToggle2 = GameObject.Find("stampSubToggle02").GetComponent<Toggle>();
        _stampSubToggle3 = GameObject.Find("stampSubToggle03").GetComponent<Toggle>();
        _stampSubToggle4 = GameObject.Find("stampSubToggle04").GetComponent<Toggle>();
        brushWidthToggle1 = GameObject.Find("brushWidthToggle1").GetComponent<Toggle>();
        brushWidthToggle2 = GameObject.Find("brushWidthToggle2").GetComponent<Toggle>();
        brushWidthToggle3 = GameObject.Find("brushWidthToggle3").GetComponent<Toggle>();
        brushWidthToggle4 = GameObject.Find("brushWidthToggle4").GetComponent<Toggle>();
        eraserWidthToggle1 = GameObject.Find("eraserWidthToggle1").GetComponent<Toggle>();
        eraserWidthToggle2 = GameObject.Find("eraserWidthToggle2").GetComponent<Toggle>();
        eraserWidthToggle3 = GameObject.Find("eraserWidthToggle3").GetComponent<Toggle>();
        eraserWidthToggle4 = GameObject.Find("eraserWidthToggle4").GetComponent<Toggle>();
        //--------------------------------------------------
        for (int i = 1; i < _colorList.Count; i++)
        {
            // The template is already the first toggle, so starting at 1 gives one toggle per
            // colour: 6 colours give 5 clones. Clones start unticked, and this loop sets nothing
            // else on them.
            GameObject _colorObject = Instantiate(_colorToggle, _colorToggle.transform.parent);
            _colorObject.GetComponent<Toggle>().isOn = false;
        }
        //--------------------------------------------------
        for (int i = 1; i < _stampSpriteList.Count; i++)
        {
            // Null slots get no button, so entries [A, null, B] add only one clone next to the
            // template.
            if(_stampSpriteList[i] != null)
            {
                GameObject _stampButtonObject = Instantiate(_stampButton, _stampButton.transform.parent);
                _stampButtonObject.GetComponent<Toggle>().isOn = false;
            }            
        }

        // Closes the option dialogs, locks the main panel and opens the confirm dialog. The stamps
        // area stays locked while the dialog is up.
        _deleteAllButton.onClick.AddListener(() => {
            hideSubDialogs();
            DisableMainPanel = true;
            isDeleteAllOptionsOn = true;
            TransitionHelper.TransitionIn(_DeleteAllOptionsDialog);
            DisableStampsArea = true;
        });
        // Restores the stamps area lock to match the current mode: it is open only in stamp mode.
        _DA_BtnNO.onClick.AddListener(() => {
            hideDeleteAllDialog();
            if (DrawManager.DrawMode == DrawMode.STAMP)
                DisableStampsArea = false;
            else
                DisableStampsArea = true;
        });
        // Closes the dialog before clearing, then restores the stamps lock the same way No does.
        _DA_BtnYES.onClick.AddListener(() => {
            hideDeleteAllDialog();
            implementDeleteAllOnYes();
            if (DrawManager.DrawMode == DrawMode.STAMP)
                DisableStampsArea = false;
            else
                DisableStampsArea = true;
        });

        // Opens the share dialog with the same panel and stamps locks as the delete-all dialog.
        _shareButton.onClick.AddListener(() => {            
            hideSubDialogs();
            DisableMainPanel = true;
            isShareOptionsOn = true;
            TransitionHelper.TransitionIn(_ShareOptionsDialog);
            DisableStampsArea = true;
        });
        _SD_Close.onClick.AddListener(() => {
            hideShareDialog();
        });

        // Runs on any value change, on or off, because isOn is not read. It closes every options
        // dialog, including the stamp one, and locks the stamps area.
        _FF_Button.onValueChanged.AddListener((bool isOn) => {
            DrawManager.DrawMode = DrawMode.FILL;            
            hideSubDialogs();
            if (isStampOptionsOn)
            {
                isStampOptionsOn = false;
                TransitionHelper.TransitionOut(_StampOptionsDialog);
            }
            DisableStampsArea = true;
        });

        // Each call flips the brush width dialog: the first call opens it and locks the editor
        // area, the next closes it and unlocks. The other option dialogs are closed, but only the
        // closing of the brush dialog itself clears the editor lock.
        _Brush_Button.onValueChanged.AddListener((bool isOn) => {
            DrawManager.DrawMode = DrawMode.BRUSH;
            if (isStampOptionsOn)
            {
                isStampOptionsOn = false;
                TransitionHelper.TransitionOut(_StampOptionsDialog);
            }
            if (isBrushOptionsOn)
            {
                isBrushOptionsOn = false;
                TransitionHelper.TransitionOut(_BrushOptionsDialog);
                DisableEditorArea = false;
            }
            else
            {
                isBrushOptionsOn = true;
                TransitionHelper.TransitionIn(_BrushOptionsDialog);
                DisableEditorArea = true;
            }
            if (isEraserOptionsOn)
            {
                isEraserOptionsOn = false;
                TransitionHelper.TransitionOut(_EraserOptionsDialog);
            }
            if (isStampSubOptionsOn)
            {
                isStampSubOptionsOn = false;
                TransitionHelper.TransitionOut(_StampSubOptionsDialog);
            }
            DisableStampsArea = true;
        });

        // Same flip as the brush handler, applied to the eraser width dialog.
        _Eraser_Button.onValueChanged.AddListener((bool isOn) => {
            DrawManager.DrawMode = DrawMode.ERASER;
            if (isStampOptionsOn)
            {
                isStampOptionsOn = false;
                TransitionHelper.TransitionOut(_StampOptionsDialog);
            }
            if (isEraserOptionsOn)
            {
                isEraserOptionsOn = false;
                TransitionHelper.TransitionOut(_EraserOptionsDialog);
                DisableEditorArea = false;
            }
            else
            {
                isEraserOptionsOn = true;
                TransitionHelper.TransitionIn(_EraserOptionsDialog);
                DisableEditorArea = true;
            }
            if (isBrushOptionsOn)
            {
                isBrushOptionsOn = false;
                TransitionHelper.TransitionOut(_BrushOptionsDialog);
            }
            if (isStampSubOptionsOn)
            {
                isStampSubOptionsOn = false;
                TransitionHelper.TransitionOut(_StampSubOptionsDialog);
            }
            DisableStampsArea = true;
        });

        // Keeps the stamp options dialog open once it is opened and flips the stamp size dialog.
        // It is the only tool handler that unlocks the stamps area.
        _Stamp_Button.onValueChanged.AddListener((bool isOn) => {
            DrawManager.DrawMode = DrawMode.STAMP;
            if (!isStampOptionsOn)
            {
                isStampOptionsOn = true;
                TransitionHelper.TransitionIn(_StampOptionsDialog);
            }
            if (isEraserOptionsOn)
            {
                isEraserOptionsOn = false;
                TransitionHelper.TransitionOut(_EraserOptionsDialog);
            }
            if (isBrushOptionsOn)
            {
                isBrushOptionsOn = false;
                TransitionHelper.TransitionOut(_BrushOptionsDialog);
            }
            if (isStampSubOptionsOn)
            {
                isStampSubOptionsOn = false;
                TransitionHelper.TransitionOut(_StampSubOptionsDialog);
                DisableEditorArea = false;
            }
            else
            {
                isStampSubOptionsOn = true;
                TransitionHelper.TransitionIn(_StampSubOptionsDialog);
                DisableEditorArea = true;
            }
            DisableStampsArea = false;
        });

        // Only the change to on is handled and the off change is ignored. Choosing a size also
        // closes the option dialogs through hideSubDialogs.
        _stampSubToggle1.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
            {
                DrawManager.CurrentStampSize = _stampSizeData[0];
                hideSubDialogs();
            }
        });
        _stampSubToggle2.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
            {
                DrawManager.CurrentStampSize = _stampSizeData[1];
                hideSubDialogs();
            }
        });
        _stampSubToggle3.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
            {
                DrawManager.CurrentStampSize = _stampSizeData[2];
                hideSubDialogs();
            }
        });
        _stampSubToggle4.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
            {
                DrawManager.CurrentStampSize = _stampSizeData[3];
                hideSubDialogs();
            }
        });

        // Toggle n sets BrushLineSizeData[n-1]. The width dialog stays open after a pick, unlike
        // with the stamp size toggles.
        brushWidthToggle1.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentBrushWidth = BrushLineSizeData[0];
        });
        brushWidthToggle2.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentBrushWidth = BrushLineSizeData[1];
        });
        brushWidthToggle3.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentBrushWidth = BrushLineSizeData[2];
        });
        brushWidthToggle4.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentBrushWidth = BrushLineSizeData[3];
        });

        // Eraser widths read the same array as brush widths, so toggle 3 gives both tools the same
        // width.
        eraserWidthToggle1.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentEraserWidth = BrushLineSizeData[0];
        });
        eraserWidthToggle2.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentEraserWidth = BrushLineSizeData[1];
        });
        eraserWidthToggle3.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentEraserWidth = BrushLineSizeData[2];
        });
        eraserWidthToggle4.onValueChanged.AddListener((bool isOn) => {
            if (isOn)
                DrawManager.CurrentEraserWidth = BrushLineSizeData[3];
        });

        // Saves when there is something to save, then returns to the main scene.
        _HomeButton.onClick.AddListener(() => {
            getTheSnapshotBaby(true);
        });

        // The modified flag takes undoOnce's result: true marks unsaved changes and false clears
        // the flag.
        _undoButton.onClick.AddListener(() => {
            if(DrawManager.UndoManager.undoOnce())
            {
                IsModifiedAfterManualSave = true;
            }
            else
            {
                IsModifiedAfterManualSave = false;
            }
        });

        // Saves without leaving the scene; getTheSnapshotBaby clears the modified flag on this
        // path.
        _SaveButton.onClick.AddListener(() => {
            getTheSnapshotBaby(false);
        });
    }

    /// <summary>
    /// Removes the listeners from the controls that Start wired, so they keep no callbacks into
    /// this component after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        _deleteAllButton.onClick.RemoveAllListeners();
        _DA_BtnNO.onClick.RemoveAllListeners();
        _DA_BtnYES.onClick.RemoveAllListeners();

        _shareButton.onClick.RemoveAllListeners();
        _SD_Close.onClick.RemoveAllListeners();

        _FF_Button.onValueChanged.RemoveAllListeners();
        _Brush_Button.onValueChanged.RemoveAllListeners();
        _Eraser_Button.onValueChanged.RemoveAllListeners();
        _Stamp_Button.onValueChanged.RemoveAllListeners();

        _stampSubToggle1.onValueChanged.RemoveAllListeners();
        _stampSubToggle2.onValueChanged.RemoveAllListeners();
        _stampSubToggle3.onValueChanged.RemoveAllListeners();
        _stampSubToggle4.onValueChanged.RemoveAllListeners();

        brushWidthToggle1.onValueChanged.RemoveAllListeners();
        brushWidthToggle2.onValueChanged.RemoveAllListeners();
        brushWidthToggle3.onValueChanged.RemoveAllListeners();
        brushWidthToggle4.onValueChanged.RemoveAllListeners();

        eraserWidthToggle1.onValueChanged.RemoveAllListeners();
        eraserWidthToggle2.onValueChanged.RemoveAllListeners();
        eraserWidthToggle3.onValueChanged.RemoveAllListeners();
        eraserWidthToggle4.onValueChanged.RemoveAllListeners();

        _HomeButton.onClick.RemoveAllListeners();
        _undoButton.onClick.RemoveAllListeners();

        tutorialToggle.onValueChanged.RemoveAllListeners();
        tutorialClose.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// GetKey is true on every fixed step while Escape is held, so implementEscKey can run several
    /// times for one press. Each of its steps checks a flag or only closes things, so the repeats
    /// open nothing.
    /// </summary>
    private void FixedUpdate()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            implementEscKey();
        }
    }

    void implementEscKey()
    {
        // Escape answers the delete-all dialog as No does.
        if(isDeleteAllOptionsOn)
            _DA_BtnNO.onClick.Invoke();
        // Closing the share dialog also restores the stamps area lock for the current mode.
        if(isShareOptionsOn)
            hideShareDialog();
        // Closes any open width or stamp size dialog and unlocks the editor area, even when none
        // was open.
        hideSubDialogs();
        // The tutorial is closed the same way its close button closes it.
        if(TutorialWindow.activeInHierarchy)
        {
            TutorialWindow.SetActive(false);
            DisableEditorArea = false;
            DisableToolsArea = false;
        }
    }

    /// <summary>
    /// Unlocks the main panel and closes the confirm dialog. Callers set the stamps area lock
    /// themselves.
    /// </summary>
    void hideDeleteAllDialog()
    {        
        DisableMainPanel = false;
        isDeleteAllOptionsOn = false;
        TransitionHelper.TransitionOut(_DeleteAllOptionsDialog);
    }


    /// <summary>
    /// Unlike hideDeleteAllDialog, this method restores the stamps area lock itself, because
    /// _SD_Close and the Escape path call it without doing so.
    /// </summary>
    public void hideShareDialog()
    {        
        DisableMainPanel = false;
        isShareOptionsOn = false;
        TransitionHelper.TransitionOut(_ShareOptionsDialog);        
        if (DrawManager.DrawMode == DrawMode.STAMP)
            DisableStampsArea = false;
        else
            DisableStampsArea = true;
    }

    /// <summary>
    /// Closes the brush, eraser and stamp size dialogs but leaves the stamp options dialog open,
    /// and always unlocks the editor area.
    /// </summary>
    public void hideSubDialogs()
    {
        if (isBrushOptionsOn)
        {
            isBrushOptionsOn = false;
            TransitionHelper.TransitionOut(_BrushOptionsDialog);
        }
        if (isEraserOptionsOn)
        {
            isEraserOptionsOn = false;
            TransitionHelper.TransitionOut(_EraserOptionsDialog);
        }
        if (isStampSubOptionsOn)
        {
            isStampSubOptionsOn = false;
            TransitionHelper.TransitionOut(_StampSubOptionsDialog);
        }
        DisableEditorArea = false;
    }

    /// <summary>
    /// All four size previews show the picked sprite. Picking the same image again flips the size
    /// dialog. Picking a different image records it and opens the dialog if it is closed, and never
    /// closes it.
    /// </summary>
    public void implementStampSelect(Image _selectedStampImage)
    {
        _subStamp01.sprite = _selectedStampImage.sprite;
        _subStamp02.sprite = _selectedStampImage.sprite;
        _subStamp03.sprite = _selectedStampImage.sprite;
        _subStamp04.sprite = _selectedStampImage.sprite;
        if(_previousStampImage == _selectedStampImage)
        {
            if(isStampSubOptionsOn)
            {
                TransitionHelper.TransitionOut(_StampSubOptionsDialog);
                isStampSubOptionsOn = false;
                DisableEditorArea = false;
            }
            else
            {
                TransitionHelper.TransitionIn(_StampSubOptionsDialog);
                isStampSubOptionsOn = true;
                DisableEditorArea = true;
            }
        }
        else
        {
            _previousStampImage = _selectedStampImage;
            if (!isStampSubOptionsOn)
            {
                TransitionHelper.TransitionIn(_StampSubOptionsDialog);
                isStampSubOptionsOn = true;
                DisableEditorArea = true;
            }
        }        
    }

    /// <summary>
    /// Child 0 of each container is kept and every later child is destroyed. Destroy takes effect
    /// at the end of the frame, so the children stay in place while the loop walks them and sibling
    /// indices do not shift during the loop.
    /// </summary>
    void implementDeleteAllOnYes()
    {
        foreach (Transform _child in deleteStampContainer.transform)
        {
            if (_child.GetSiblingIndex() != 0)
            {
                Destroy(_child.gameObject);
            }
        }
        foreach (Transform _child in baseForFillLine.transform)
        {
            if (_child.GetSiblingIndex() != 0)
            {
                Destroy(_child.gameObject);
            }
        }
        foreach (Transform _child in baseForStamps.transform)
        {
            if (_child.GetSiblingIndex() != 0)
            {
                Destroy(_child.gameObject);
            }
        }

        // An empty undo list also makes getTheSnapshotBaby treat the drawing as having nothing to
        // save.
        DrawManager.UndoManager.undoTypeList.Clear();
        // Clears the fill layer's texture, because the fill is stored there rather than in a child
        // object.
        baseForFillLine.GetComponent<RawImage>().texture = null;
    }

    [Group("Share Management")]
    [Inspect]
    public Texture2D shareTexture;
    [Group("Share Management")]
    [Inspect]
    public string _Caption = "Princess Coloring";
    [Group("Share Management")]
    [Inspect]
    public string _Message = "Art Fun On It: Princess Coloring";

    /// <summary>
    /// Sends the caption, the message, the current shareTexture and the media string to the share
    /// intent.
    /// </summary>
    public void ShareImage(string media)
    {    
        AndroidSocialGate.StartShareIntent(_Caption, _Message, shareTexture, media);
    }

    public void setShareTexture(Texture2D _shareTex)
    {
        shareTexture = _shareTex;     
    }

    /// <summary>
    /// Empty until setShareMedia is called; snapshotWithDelay2 passes it to ShareImage on the share
    /// path.
    /// </summary>
    string shareMedia = string.Empty;
    public void setShareMedia(string media)
    {
        shareMedia = media;        
    }

    [Group("Share Management")]
    [Inspect]
    public Camera _renderCamera;    
    [Group("Share Management")]
    [Inspect]
    public RenderTexture _RT;
    [Group("Share Management")]
    [Inspect]
    public Canvas _renderCanvas;
    [Group("Share Management")]
    [Inspect]
    public GameObject _recordByThis;

    [Group("Share Management")]
    [Inspect]
    public GameObject signatureObject;

    /// <summary>
    /// Half-size capture made by snapshotWithDelay2. snapshotWithDelay writes it as the share copy,
    /// so it must be filled first.
    /// </summary>
    Texture2D SnapshotTexture;
    /// <summary>
    /// True only between getTheSnapshotBaby and the snapshotWithDelay2 call it schedules; it sends
    /// that capture on to the save step instead of the share intent.
    /// </summary>
    bool isSnapForShareReady = false;
    /// <summary>
    /// The camera is switched on 0.2 s before the capture, and snapshotWithDelay2 switches it off
    /// again.
    /// </summary>
    public void snapShotForShare()
    {
        _renderCamera.gameObject.SetActive(true);
         Invoke("snapshotWithDelay2", 0.2F);        
    }

    void snapshotWithDelay2()
    {
        // The signature is shown and moved to the last sibling so it draws on top in the capture.
        // Its old index is kept and restored after the capture.
        signatureObject.SetActive(true);                
        int _sigSiblingIndex = signatureObject.transform.GetSiblingIndex();
        signatureObject.transform.SetAsLastSibling();
        // Hidden so it stays out of the capture; it is shown again after the capture.
        deleteStampContainer.SetActive(false);
        _renderCamera.targetTexture = _RT;
        // Resets any zoom and pan so the capture covers the unzoomed drawing.
        GameObject _helper = GameObject.Find("ZoomDragHelper");
        if(_helper != null)
        {
            RectTransform _rectTransHelper = _helper.GetComponent<RectTransform>();
            if(_rectTransHelper != null)
            {                
                _rectTransHelper.localPosition = Vector3.zero;
                _rectTransHelper.localScale = Vector3.one;                
            }
        }
        // A copy of _recordByThis is placed in the render canvas and stretched to fill it, with
        // anchors from 0 to 1 and zero offsets.
        GameObject _snapObject = Instantiate(_recordByThis, _renderCanvas.transform, false);
        RectTransform _rtr = _snapObject.GetComponent<RectTransform>();
        _rtr.anchorMin = Vector2.zero;
        _rtr.anchorMax = Vector2.one;
        _rtr.offsetMin = Vector2.zero;
        _rtr.offsetMax = Vector2.zero;

        // ReadPixels reads from the active render texture, so _RT is made active and rendered into
        // first.
        RenderTexture.active = _RT;
        _renderCamera.Render();

        // The texture matches _RT: a 1024 by 768 target gives a 1024 by 768 texture. Apply uploads
        // the pixels that were read.
        SnapshotTexture = new Texture2D(_RT.width, _RT.height);
        SnapshotTexture.ReadPixels(new Rect(0, 0, _RT.width, _RT.height), 0, 0);
        SnapshotTexture.Apply();

        _rtr = null;
        Destroy(_snapObject);
        _renderCamera.gameObject.SetActive(false);
        // Halves each side, so 1024 by 768 becomes 512 by 384. Integer division drops an odd
        // pixel, so a width of 1023 becomes 511.
        TextureResizePro.ResizePro(SnapshotTexture, SnapshotTexture.width/2, SnapshotTexture.height/2);
        SnapshotTexture.Apply();
        signatureObject.transform.SetSiblingIndex(_sigSiblingIndex);
        signatureObject.SetActive(false);
        deleteStampContainer.SetActive(true);
        // On the save path the flag is cleared and snapshotWithDelay runs 0.2 s later with the
        // camera on again. Otherwise the capture is shared at once.
        if (isSnapForShareReady)
        {
            isSnapForShareReady = false;
            _renderCamera.gameObject.SetActive(true);
            Invoke("snapshotWithDelay", 0.2F);
        }
        else
        {
            setShareTexture(SnapshotTexture);
            ShareImage(shareMedia);
        }
    }

    /// <summary>
    /// Set by undo and cleared by a manual save; it decides whether Home must save before leaving.
    /// </summary>
    bool isModifiedAfterManualSave = false;
    public bool IsModifiedAfterManualSave
    {
        get { return isModifiedAfterManualSave; }
        set { isModifiedAfterManualSave = value; }
    }

    /// <summary>
    /// Carries returnToHome across the delayed calls so that snapshotWithDelay knows whether to
    /// load the main scene after saving.
    /// </summary>
    bool globalReturnToHome = false;
    public void getTheSnapshotBaby(bool returnToHome)
    {
        globalReturnToHome = returnToHome;
        // The interstitial is loaded only when the object and its component exist; each Find call
        // repeats the lookup.
        if (GameObject.Find("_ADsManager") != null)
            if (GameObject.Find("_ADsManager").GetComponent<_ADsManager>() != null)
                GameObject.Find("_ADsManager").GetComponent<_ADsManager>().LoadInterstitialAd();

        ObscuredPrefs.SetInt("showAD", 45);

        // An empty undo list means there is nothing to save: Home loads the main scene at once and
        // Save does nothing.
        if (DrawManager.UndoManager.undoTypeList.Count <= 0)
        {
            if (returnToHome)
            {
                ObscuredPrefs.SetInt("showAD", 45);
                // The target scene's name is read from PlayerPrefs, so the stored value decides
                // where Home goes.
                string _strScene = PlayerPrefs.GetString("MainSceneName");
                SceneManager.LoadScene(_strScene);
            }
            return;
        }

        // Home with no changes since the last manual save loads the main scene here.
        if (returnToHome && !IsModifiedAfterManualSave)
        {
            ObscuredPrefs.SetInt("showAD", 45);
            string _strScene = PlayerPrefs.GetString("MainSceneName");
            SceneManager.LoadScene(_strScene);
        }

        // A manual save clears the modified flag before the capture runs.
        if (!returnToHome)
        {
            IsModifiedAfterManualSave = false;
        }
        
        // Starts the save chain: the share-size capture runs first, then the full-size gallery
        // capture.
        _renderCamera.gameObject.SetActive(true);
        isSnapForShareReady = true;
        Invoke("snapshotWithDelay2", 0.2F);
    }

    /// <summary>
    /// Second step of the save chain, run after snapshotWithDelay2 has filled SnapshotTexture. It
    /// captures a full-size gallery image without the editor stamps, picks a file name, writes the
    /// gallery and share PNGs and the stamp layout file, then cleans up.
    /// </summary>
    void snapshotWithDelay()
    {
        _renderCamera.targetTexture = _RT;
        GameObject _helper = GameObject.Find("ZoomDragHelper");
        if (_helper != null)
        {
            RectTransform _rectTransHelper = _helper.GetComponent<RectTransform>();
            if (_rectTransHelper != null)
            {
                _rectTransHelper.localPosition = Vector3.zero;
                _rectTransHelper.localScale = Vector3.one;
            }
        }

        //save stamp data in a file
        //------------------------------------------
        GameObject _stampsBase = GameObject.Find("stampsContainerEditor");
        if (_stampsBase == null)
            Debug.Log("stampsContainerEditor can not be found!...");
        // The editor stamps are hidden for the gallery capture.
        _stampsBase.SetActive(false);

        GameObject _snapObject = Instantiate(_recordByThis, _renderCanvas.transform, false);
        RectTransform _rtr = _snapObject.GetComponent<RectTransform>();
        _rtr.anchorMin = Vector2.zero;
        _rtr.anchorMax = Vector2.one;
        _rtr.offsetMin = Vector2.zero;
        _rtr.offsetMax = Vector2.zero;

        RenderTexture.active = _RT;
        _renderCamera.Render();

        Texture2D _galleryTexture = new Texture2D(_RT.width, _RT.height);
        _galleryTexture.ReadPixels(new Rect(0, 0, _RT.width, _RT.height), 0, 0);
        string _saveFileName, _shareFileName;
        // Any mode other than fromNew reuses the stored drawingName, so an existing gallery file
        // of that name is overwritten.
        if (PlayerPrefs.GetString("mode") != "fromNew")
        {
            _saveFileName = PlayerPrefs.GetString("drawingName");
        }
        else
        {
            string[] _files = ES2.GetFiles(Application.persistentDataPath + "/Gallery/");
            int _imageNumber = 1;
            // With no gallery files, the first new drawing is numbered 1.
            if (_files.Length != 0)
            {
                // The 4 is the length of the "AOI_" prefix. The number is the text between that
                // prefix and "__". For example, "AOI_12__x.png" gives 12. The listing is in name
                // order, not number order, so the new file gets one more than the highest number.
                int _prefixLength = 4;
                int _highest = 0;
                foreach (string _file in _files)
                {
                    int _separatorIndex = _file.IndexOf("__");
                    int _numberLength = _separatorIndex - _prefixLength;
                    // A name without "__" after the prefix has no number text.
                    string _numberText = _numberLength > 0 ? _file.Substring(_prefixLength, _numberLength) : string.Empty;
                    // TryParse writes 0 to _imageNumber when it fails, so the running result is
                    // kept in _highest. For example, files numbered 3 and 12 give 4 and 13, so the
                    // new file gets 13.
                    if (int.TryParse(_numberText, out _imageNumber))
                        _highest = Math.Max(_highest, _imageNumber + 1);
                    else
                        _highest = Math.Max(_highest, UnityEngine.Random.Range(500, 100000));
                }
                _imageNumber = _highest;
            }
            // The name of the mask texture becomes part of the file name, after the "__"
            // separator.
            string _maskName = GameObject.Find("maskArea").GetComponent<RawImage>().texture.name;
            _saveFileName = "AOI_" + _imageNumber.ToString() + "__" + _maskName + ".png";
        }
        // The gallery and share copies use one file name in different folders: the full-size
        // gallery texture goes to Gallery and the half-size snapshot goes to Share.
        _shareFileName = _saveFileName;
        _saveFileName = Application.persistentDataPath + "/Gallery/" + _saveFileName;
        _shareFileName = Application.persistentDataPath + "/Share/" + _shareFileName;

        ES2.SaveImage(_galleryTexture, _saveFileName);
        ES2.SaveImage(SnapshotTexture, _shareFileName);

        stampSaveHelper _ssh = new stampSaveHelper();
        // The old .stm file beside the image is deleted first, so a drawing whose stamps were all
        // removed keeps no stale layout.
        if (ES2.Exists(_saveFileName + ".stm"))
        {
            ES2.Delete(_saveFileName + ".stm");
            _ssh.stampSaveList.Clear();
        }
        // Reactivated before the loop, because a child's activeInHierarchy is false while its
        // parent is inactive, and the loop would then skip every stamp.
        _stampsBase.SetActive(true);
        if (_stampsBase.transform.childCount == 0)
            Debug.Log("Serious error!..., Where is stamp clone object");
        //has stamps
        if (_stampsBase.transform.childCount != 1)
        {
            // A single child is taken to mean no placed stamps, in which case no .stm file is
            // written.
            foreach (Transform _child in _stampsBase.transform)
            {
                if(_child.gameObject.activeInHierarchy)
                {
                    stampSaveData _ssd = new stampSaveData();
                    _ssd.siblingIndex = _child.GetSiblingIndex();
                    // IndexOf gives -1 when the sprite is not in _stampSpriteList.
                    _ssd.stampSpriteIndex = _stampSpriteList.IndexOf(_child.GetComponent<Image>().sprite);
                    _ssd.localScale = _child.GetComponent<RectTransform>().localScale;
                    // Position and size are read with anchors and pivot ignored, through the
                    // RTEditor extension methods.
                    _ssd.localPosition = _child.GetComponent<RectTransform>().GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot);
                    _ssd.localSize = _child.GetComponent<RectTransform>().GetSize(CoordinateSystem.IgnoreAnchorsAndPivot);
                    _ssh.stampSaveList.Add(_ssd);
                }                
            }
            ES2.Save(_ssh, _saveFileName + ".stm");
        }

        _galleryTexture = null;
        _rtr = null;
        Destroy(_snapObject);
        _renderCamera.gameObject.SetActive(false);
        // The gallery files are written before the scene change that Home asked for in
        // getTheSnapshotBaby.
        if (globalReturnToHome)
        {
            string _strScene = PlayerPrefs.GetString("MainSceneName");
            SceneManager.LoadScene(_strScene);
        }
    }
}
