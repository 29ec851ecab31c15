/*
 * Each frame, sets a TextMeshPro text's colour somewhere between darkColor and brightColor, driven
 * by the shared pi2Loop value.
 */
using UnityEngine;
using TMPro;

public class S_UIUtils_ColorPulse : MonoBehaviour
{
    public TMP_Text myText;
    public Color brightColor;
    public Color darkColor;
    public Color currentColor;

    void Start()
    {
        myText = GetComponent<TMP_Text>();
        currentColor = darkColor;
    }

    void Update()
    {
        // The absolute sine stays in 0..1, so the lerp swings fully between the two colours.
        currentColor = Color.Lerp(darkColor, brightColor, Mathf.Abs(Mathf.Sin(2 * S_GeneralControl.instance.pi2Loop)));
        myText.color = currentColor;
    }
}
