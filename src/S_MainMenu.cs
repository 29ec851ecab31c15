/*
 * Runs the title screen. It unlocks the cursor and loops the camera through fixed viewpoints,
 * hiding each cut behind a full-screen blackout that fades out, holds, then fades back in.
 * PlayGame stops that loop, fades to black and loads scene 1. The remaining buttons open external
 * pages through Application.OpenURL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class S_MainMenu : MonoBehaviour
{
    public CanvasGroup blackoutCanvasGroup;
    public Transform[] cameraPositions;
    public Transform cameraTransform;
    public int cameraPositionIndex;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Coroutine_MainMenu());

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    IEnumerator Coroutine_MainMenu()
    {
        blackoutCanvasGroup.alpha = 1f;
        blackoutCanvasGroup.interactable = false;

        // The camera always starts at entry 0 whatever cameraPositionIndex holds, so the array
        // needs at least one entry. The first cut goes to cameraPositionIndex + 1.
        cameraTransform.position = cameraPositions[0].position;
        cameraTransform.forward = cameraPositions[0].forward;

        while(true)
        {
            // At speed 0.5 each fade takes about 2 seconds, so a view lasts about 8 seconds: 2
            // clearing, 4 held, 2 darkening.
            yield return StartCoroutine(FadeOutBlackOut(0.5f));
            yield return new WaitForSeconds(4f);
            yield return StartCoroutine(FadeInBlackOut(0.5f));

            cameraPositionIndex++;
            // Wraps the index: with 3 positions it runs 0, 1, 2, 0.
            if (cameraPositionIndex >= cameraPositions.Length)
            {
                cameraPositionIndex = 0;
            }

            // The camera moves only while the screen is fully black, so the cut is never visible.
            cameraTransform.position = cameraPositions[cameraPositionIndex].position;
            cameraTransform.forward = cameraPositions[cameraPositionIndex].forward;

        }
    }

    IEnumerator FadeInBlackOut(float speed)
    {
        blackoutCanvasGroup.interactable = false;
        while (blackoutCanvasGroup.alpha < 1f)
        {
            blackoutCanvasGroup.alpha += speed * Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator FadeOutBlackOut(float speed)
    {
        while (blackoutCanvasGroup.alpha > 0f)
        {
            blackoutCanvasGroup.alpha -= speed * Time.deltaTime;
            yield return null;
        }
        blackoutCanvasGroup.interactable = true;
    }

    public void PlayGame()
    {
        StopAllCoroutines();
        // Moves the blackout last among its siblings so that it draws over the other UI.
        blackoutCanvasGroup.transform.SetAsLastSibling();
        StartCoroutine(Coroutine_NewGame());
    }

    IEnumerator Coroutine_NewGame()
    {
        // Fades from whatever alpha the stopped loop left behind. From fully clear at 1.5 per
        // second, this takes about 0.67 seconds.
        yield return StartCoroutine(FadeInBlackOut(1.5f));

        yield return new WaitForSeconds(0.1f);
        SceneManager.LoadScene(1);
    }

    public void Button_Fensabex_Sketchfab()
    {
        Application.OpenURL("https://sketchfab.com/modeler-example");
    }

    public void Button_Fensabex_YT()
    {
        Application.OpenURL("https://www.youtube.com/@modeler-example");
    }

    public void Button_Zenvovo_Github()
    {
        Application.OpenURL("https://github.com/coder-example");
    }

    public void Button_Zenvovo_YT()
    {
        Application.OpenURL("https://www.youtube.com/@coder-example");
    }
}
