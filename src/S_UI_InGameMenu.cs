/*
 * Runs the pause menu panels: OnEnable resets to the main panel, and each button plays a click
 * through S_GeneralControl and swaps which panels are active. Confirming restart or quit restores
 * normal time, starts the blackout, and after 1.6 s reloads the active scene or quits the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class S_UI_InGameMenu : MonoBehaviour
{
    public GameObject menu_Main;
    public GameObject menu_Credits;
    public GameObject menu_ConfirmRestart;
    public GameObject menu_ConfirmQuit;
    public GameObject menu_HowToPlay;

    /// <summary>
    /// These flags make a repeated confirm press do nothing, so only one delayed reload or quit is
    /// queued. No code here resets them.
    /// </summary>
    bool quiting;
    bool restarting;

    /// <summary>
    /// Every time the menu opens it starts on the main panel, whatever panel was open when it
    /// closed.
    /// </summary>
    private void OnEnable()
    {
        menu_Main.SetActive(true);
        menu_Credits.SetActive(false);
        menu_ConfirmRestart.SetActive(false);
        menu_ConfirmQuit.SetActive(false);
        menu_HowToPlay.SetActive(false);
    }

    public void Button_Resume()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        S_GeneralControl.instance.ResumeGame();

    }

    public void Button_HowToPlay()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        // How-to-play is laid over the main panel without hiding it, so going back only hides this
        // panel.
        menu_HowToPlay.SetActive(true);
    }

    public void Button_BackFromHowToPlay()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_HowToPlay.SetActive(false);
    }

    public void Button_Credits()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_Main.SetActive(false);
        menu_Credits.SetActive(true);
    }

    public void Button_BackFromCredits()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_Main.SetActive(true);
        menu_Credits.SetActive(false);
    }

    public void Button_Restart()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_Main.SetActive(false);
        menu_ConfirmRestart.SetActive(true);
    }

    public void Button_CancelRestart()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_ConfirmRestart.SetActive(false);
        menu_Main.SetActive(true);
    }

    public void Button_Quit()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_Main.SetActive(false);
        menu_ConfirmQuit.SetActive(true);
    }

    public void Button_CancelQuit()
    {
        S_GeneralControl.instance.sfx.UI_Click();
        menu_Main.SetActive(true);
        menu_ConfirmQuit.SetActive(false);
    }

    public void Button_ConfirmRestart()
    {
        Debug.Log("Confirm Restart");

        if (!restarting)
        {
            // Invoke delays run on scaled time, so a zero time scale would stop FinalReset from
            // ever being called.
            Time.timeScale = 1.0f;
            restarting = true;
            S_GeneralControl.instance.sfx.UI_Click();
            S_GeneralControl.instance.ExternalBlackout();
            // The method name string must match FinalReset exactly, because Invoke looks the
            // method up by name.
            Invoke("FinalReset", 1.6f);
        }

    }

    public void Button_ConfirmQuit()
    {
        Debug.Log("Confirm Quit");

        if (!quiting)
        {
            Time.timeScale = 1.0f;
            quiting = true;
            S_GeneralControl.instance.sfx.UI_Click();
            S_GeneralControl.instance.ExternalBlackout();
            Invoke("FinalQuit", 1.6f);
        }
    }

    void FinalReset()
    {
        // Reloads the current scene by build index, which starts it again from a fresh load.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    void FinalQuit()
    {
        // Application.Quit is ignored when running in the Editor.
        Application.Quit();
    }
}
