/*
 * Saves and restores the layout of every RectTransform under a canvas. saveSceneData records each
 * one's anchors, position, scale and size in hierarchy order and stores the list under
 * sceneSaveTag; Start reads that list back and applies it by index. Start picks the tag from the
 * screen's aspect ratio, so saving after Start writes to the tag the next Start will read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One saved RectTransform state; entries are matched to objects only by their list index.
/// </summary>
public struct rectTrData
{
    public Vector2 anchorsPosition;
    public Vector2 anchorsSize;
    public Vector2 position;
    public Vector3 scale;
    public Vector2 size;
}

public class rectTrHelper
{
    public string sceneName = string.Empty;
    public Vector2 referenceResolution= new Vector2(1080, 1920);
    public List<rectTrData> listrectTrData = new List<rectTrData>();
}

public class saveLoadRectTr : MonoBehaviour
{
    public Canvas canvas = null;

    RectTransform _rectTr = null;

    string sceneSaveTag = "9a16";

    void Start()
    {
        var aspectRatio = (float)Screen.width / Screen.height;
        // Only ratios strictly between 0.55 and 0.58 get a per-scene tag: 1080x1920 gives 0.5625
        // and the tag becomes the scene name plus _9a16; other screens use the default tag.
        if (aspectRatio > 0.55f && aspectRatio < 0.58)
            sceneSaveTag = SceneManager.GetActiveScene().name + "_9a16";

        // Without a save under this tag the scene keeps its built-in layout.
        if (!ES2.Exists("sceneData.scn?tag=" + sceneSaveTag)) //If this tag doesn't exist...
            return;  //...exit.

        var data = ES2.Load<rectTrHelper>("sceneData.scn?tag="+ sceneSaveTag);

        // Entries are matched by hierarchy order, so the saved and current hierarchies must have
        // the same order; includes inactive children. Entries past the current count are skipped.
        RectTransform[] rectTr = canvas.GetComponentsInChildren<RectTransform>(true);
        for(int i=0;i<data.listrectTrData.Count && i<rectTr.Length; ++i)
        {
            rectTr[i].SetAnchorsPosition(data.listrectTrData[i].anchorsPosition, AnchorsCoordinateSystem.Default, false, true);
            rectTr[i].SetAnchorsSize(data.listrectTrData[i].anchorsSize, AnchorsCoordinateSystem.Default, false, true);
            rectTr[i].SetPosition(data.listrectTrData[i].position, CoordinateSystem.IgnoreAnchorsAndPivot);
            rectTr[i].localScale = data.listrectTrData[i].scale;
            rectTr[i].SetSize(data.listrectTrData[i].size, CoordinateSystem.IgnoreAnchorsAndPivot);
        }
    }

    public void saveSceneData()
    {
        rectTrHelper saveDataContainer = new rectTrHelper();
        saveDataContainer.sceneName = SceneManager.GetActiveScene().name;

        RectTransform[] rectTr = canvas.GetComponentsInChildren<RectTransform>(true);
        // Includes inactive children, matching the load side, so indexes line up between the two.
        for (int i=0; i<rectTr.Length; ++i)
        {
            rectTrData entry;
            entry.anchorsPosition = rectTr[i].GetAnchorsPosition(AnchorsCoordinateSystem.Default);
            entry.anchorsSize = rectTr[i].GetAnchorsSize(AnchorsCoordinateSystem.Default);
            entry.position = rectTr[i].GetPosition(CoordinateSystem.IgnoreAnchorsAndPivot);
            entry.scale = rectTr[i].localScale;
            entry.size = rectTr[i].GetSize(CoordinateSystem.IgnoreAnchorsAndPivot);
            saveDataContainer.listrectTrData.Add(entry);
        }
        ES2.Save<rectTrHelper>(saveDataContainer, "sceneData.scn?tag=" + sceneSaveTag);
    }
}
