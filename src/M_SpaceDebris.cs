using UnityEngine;

/// <summary>
/// Debris that shows its highlight child for about 0.1 seconds after each Highlight call.
/// </summary>
public class M_SpaceDebris : MonoBehaviour
{
    private float countdown = 0;

    private GameObject highlightObject;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        enabled = false;

        highlightObject = transform.GetChild(0).gameObject;
        highlightObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Update runs only while highlighted; it disables itself once the countdown passes below
        // zero.
        if (countdown >= 0)
        {
            highlightObject.SetActive(true);
            countdown -= Time.deltaTime;
        } else
        {
            highlightObject.SetActive(false);
            enabled = false;
        }
    }

    public void Highlight()
    {
        countdown = 0.1f;
        enabled = true;
    }
}
