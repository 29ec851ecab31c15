/*
 * Shows a fill level by writing SetValue's argument straight into the RectTransform's X scale, so
 * 1 gives full width and 0.5 gives half.
 */
using UnityEngine;

public class S_UI_Bar : MonoBehaviour
{
    public RectTransform rectTransform;

    public Vector3 scale = Vector3.one;

    public void EnableBar()
    {
        gameObject.SetActive(true);
    }

    public void DisableBar()
    {
        gameObject.SetActive(false);
    }

    public void SetValue(float percentage)
    {
        scale.x = percentage;
        rectTransform.localScale = scale;
    }
}
