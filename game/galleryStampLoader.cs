/*
 * Rebuilds a gallery picture's stamps when it starts. The save file is named after the parent
 * RawImage's texture; each saved entry picks a sprite from menuManager's list, has its position
 * and size rescaled to this rect, and becomes an active clone of stampToClone under this
 * transform. Without the file nothing is added.
 */
using UnityEngine;
using UnityEngine.UI;

public class galleryStampLoader : MonoBehaviour
{
    public commonListsHelper menuManager = null;
    public GameObject stampToClone = null;
    // Start is called before the first frame update
    void Start()
    {
        var path = Application.persistentDataPath + "/Gallery/" + GetComponentInParent<RawImage>().texture.name + ".stm";
        Debug.Log(path);
        if (ES2.Exists(path))
        {
            stampSaveHelper stampSave = ES2.Load<stampSaveHelper>(path);
            for (int i = 0; i < stampSave.stampSaveList.Count; ++i)
            {
                // Saved values are divided by 1000 and 1200 and multiplied by this rect's size:
                // with a 500x600 rect, a saved position (400, 300) becomes (200, 150); scale is
                // applied unchanged.
                var rectWidthPixelRatio = GetComponent<RectTransform>().GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).x/1000.0f;
                var rectHeightPixelRatio = GetComponent<RectTransform>().GetSize(CoordinateSystem.IgnoreAnchorsAndPivot).y / 1200.0f;
                Sprite stampSprite = menuManager._stampSpriteList[stampSave.stampSaveList[i].stampSpriteIndex];
                Vector2 localPosition = stampSave.stampSaveList[i].localPosition;
                localPosition.x *= rectWidthPixelRatio;
                localPosition.y *= rectHeightPixelRatio;
                Vector2 localSize = stampSave.stampSaveList[i].localSize;
                localSize.x *= rectWidthPixelRatio;
                localSize.y *= rectHeightPixelRatio;
                Vector3 localScale = stampSave.stampSaveList[i].localScale;

                var go = Instantiate(stampToClone, transform, false);
                go.GetComponent<Image>().sprite = stampSprite;
                go.SetActive(true);
                go.GetComponent<RectTransform>().SetPosition(localPosition, CoordinateSystem.IgnoreAnchorsAndPivot);
                go.GetComponent<RectTransform>().localScale = localScale;
                go.GetComponent<RectTransform>().SetSize(localSize, CoordinateSystem.IgnoreAnchorsAndPivot);
            }
        }
    }
}
