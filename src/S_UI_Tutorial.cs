using UnityEngine;
using UnityEngine.InputSystem;

public class S_UI_Tutorial : MonoBehaviour
{
    public GameObject tutorialWindow;
    public GameObject messageEnableTutorial;
    public GameObject messageDisableTutorial;

    void Start()
    {

    }

    /// <summary>
    /// T opens the tutorial window when it is shut and shuts it when open; the message says what
    /// the next T does.
    /// </summary>
    void Update()
    {
        if (Keyboard.current.tKey.wasPressedThisFrame)
        {
            tutorialWindow.SetActive(!tutorialWindow.activeSelf);
            messageEnableTutorial.SetActive(!tutorialWindow.activeSelf);
            messageDisableTutorial.SetActive(tutorialWindow.activeSelf);
        }
    }
}
