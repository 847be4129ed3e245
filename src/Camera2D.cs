/*
 * Fits the main camera's orthographic size to the Area transform's scale and shifts this transform
 * so Area sits at the view centre, redoing it whenever Area moves or rescales.
 */
using UnityEngine;

public class Camera2D : MonoBehaviour
{
    public Transform Area;
    Vector3 CurrentPosition;
    Vector3 CurrentScale;

    public void Set()
    {
        float height = Area.localScale.y * 100;
        float width = Area.localScale.x * 100;
        float widthRatio = Screen.width / width;
        float heightRatio = Screen.height / height;
        float ratio = widthRatio / heightRatio;
        // The factors of 100 cancel, so size is half of Area's y scale; a scale of 10 gives 5.
        float size = height / 2 / 100;
        // For Area 20×10 on a 1000×1000 screen, the ratios are 0.5 and 1, so size 5 becomes 10 and
        // the full width fits.
        if (widthRatio < heightRatio)
            size /= ratio;
        Camera.main.orthographicSize = size;
        Vector2 areaPosition2D = Area.transform.position;
        var areaPosition = new Vector3(areaPosition2D.x, areaPosition2D.y, 0);
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(areaPosition);
        // This is the gap between Area and the world point at the view centre, taken at Area's
        // depth.
        Vector3
            centerOffset = areaPosition - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewportPoint.z));
        transform.position += centerOffset;
    }

    public void LateUpdate()
    {
        // The cached values start at zero, so the first frame normally calls Set.
        if (CurrentPosition != Area.transform.position || CurrentScale != Area.transform.localScale)
        {
            CurrentPosition = Area.transform.position;
            CurrentScale = Area.transform.localScale;
            Set();
        }
    }
}
