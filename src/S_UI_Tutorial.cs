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
    /// The T key is read, but nothing happens when it is pressed yet.
    /// </summary>
    void Update()
    {
        if (Keyboard.current.tKey.wasPressedThisFrame)
        {

        }
    }
}
