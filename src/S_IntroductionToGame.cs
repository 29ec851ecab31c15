/*
 * Plays a timed slide show as the game's intro and another as its ending, fading CanvasGroup
 * alphas frame by frame inside coroutines. Start hides the ending slides and launches the intro.
 * Holding space for over a second skips the intro, and both the skip and the natural end call
 * S_GeneralControl.IntroStoryEnds and set storyHasFinished. EndingStory starts the ending at most
 * once: it blacks out the screen, shows the container with the ending slides and finally reveals a
 * continue prompt. Its buttons either hand control back to play or load scene 0. The test flag
 * drops the holds between slides but keeps the fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class S_IntroductionToGame : MonoBehaviour
{
    public GameObject storyContainer;
    public Image containerImage;

    [Header("Intro")]
    public CanvasGroup canvasGroup_Slide1;
    public CanvasGroup canvasGroup_Slide2;
    public CanvasGroup canvasGroup_Slide3;
    public CanvasGroup canvasGroup_Slide4;
    public CanvasGroup canvasGroup_Slide5;
    public CanvasGroup canvasGroup_Slide6;
    public CanvasGroup canvasGroup_astervoidLogo;
    public RectTransform astervoidLogo;

    /// <summary>
    /// Gates the skip check in Update. Once this is true, holding space no longer skips anything,
    /// including the ending.
    /// </summary>
    public bool storyHasFinished;
    /// <summary>
    /// Seconds that space has been held without release. It is reset to zero on any frame the key
    /// is up.
    /// </summary>
    float skipCounter;

    public bool test;
    [Header("Ending")]
    public CanvasGroup canvasGroup_EndingSlide1;
    public CanvasGroup canvasGroup_EndingSlide2;
    public CanvasGroup canvasGroup_EndingSlide3;
    public CanvasGroup canvasGroup_EndingSlide4;
    public CanvasGroup canvasGroup_EndingSlide5;

    public CanvasGroup canvasGroup_PressSpaceToContinue;

    /// <summary>
    /// Set by EndingStory so that the ending coroutine starts only once per scene load.
    /// </summary>
    public bool endingInitiated;

    void Start()
    {
        // Ending slides start invisible so that only intro slides can show while the intro runs in
        // the shared container.
        canvasGroup_EndingSlide1.alpha = 0f;
        canvasGroup_EndingSlide2.alpha = 0f;
        canvasGroup_EndingSlide3.alpha = 0f;
        canvasGroup_EndingSlide4.alpha = 0f;
        canvasGroup_EndingSlide5.alpha = 0f;

        canvasGroup_PressSpaceToContinue.alpha = 0f;
        canvasGroup_PressSpaceToContinue.interactable = false;

        StartCoroutine(Coroutine_Story());
    }

    public void EndingStory()
    {
        if (!endingInitiated)
        {
            endingInitiated = true;
            StartCoroutine(Coroutine_Ending());
        }
    }

    IEnumerator Coroutine_Ending()
    {
        // Intro slides are zeroed too, because the container is shared and a skipped intro leaves
        // them at whatever alpha they had when its coroutine stopped.
        canvasGroup_Slide1.alpha = 0f;
        canvasGroup_Slide2.alpha = 0f;
        canvasGroup_Slide3.alpha = 0f;
        canvasGroup_Slide4.alpha = 0f;
        canvasGroup_Slide5.alpha = 0f;
        canvasGroup_Slide6.alpha = 0f;
        canvasGroup_astervoidLogo.alpha = 0f;


        canvasGroup_EndingSlide1.alpha = 0f;
        canvasGroup_EndingSlide2.alpha = 0f;
        canvasGroup_EndingSlide3.alpha = 0f;
        canvasGroup_EndingSlide4.alpha = 0f;
        canvasGroup_EndingSlide5.alpha = 0f;

        canvasGroup_PressSpaceToContinue.alpha = 0f;
        canvasGroup_PressSpaceToContinue.interactable = false;

        // The container is switched on only after a 1 second blackout, so it appears as the
        // blackout fades rather than popping in.
        S_GeneralControl.instance.ExternalBlackout();
        yield return new WaitForSeconds(1f);
        storyContainer.SetActive(true);
        S_GeneralControl.instance.ExternalFadeOutBlackout();

        yield return new WaitForSeconds(1.5f);

        yield return null;
        while (canvasGroup_EndingSlide1.alpha < 1f)
        {
            canvasGroup_EndingSlide1.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        if (!test) yield return new WaitForSeconds(8f);

        // Each fade-in adds Time.deltaTime to alpha, so a slide takes about 1 second to appear.
        // The outgoing slide drops at twice that rate and is gone after about 0.5 seconds.
        while (canvasGroup_EndingSlide2.alpha < 1f)
        {
            canvasGroup_EndingSlide1.alpha -= 2f * Time.deltaTime;
            canvasGroup_EndingSlide2.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        // Forces an exact zero in case the last subtraction overshot.
        canvasGroup_EndingSlide1.alpha = 0f;
        if (!test) yield return new WaitForSeconds(6f);

        while (canvasGroup_EndingSlide3.alpha < 1f)
        {
            canvasGroup_EndingSlide2.alpha -= 2f * Time.deltaTime;
            canvasGroup_EndingSlide3.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_EndingSlide2.alpha = 0f;
        if (!test) yield return new WaitForSeconds(6f);

        while (canvasGroup_EndingSlide4.alpha < 1f)
        {
            canvasGroup_EndingSlide3.alpha -= 2f * Time.deltaTime;
            canvasGroup_EndingSlide4.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_EndingSlide3.alpha = 0f;
        if (!test) yield return new WaitForSeconds(4f);

        while (canvasGroup_EndingSlide5.alpha < 1f)
        {
            canvasGroup_EndingSlide4.alpha -= 2f * Time.deltaTime;
            canvasGroup_EndingSlide5.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_EndingSlide4.alpha = 0f;
        if (!test) yield return new WaitForSeconds(2f);

        // The cursor is freed so that the continue and quit buttons can be clicked.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // interactable is set before the fade, so the prompt responds while it is still appearing.
        canvasGroup_PressSpaceToContinue.interactable = true;
        while (canvasGroup_PressSpaceToContinue.alpha < 1f)
        {
            canvasGroup_PressSpaceToContinue.alpha += 1f * Time.deltaTime;
            yield return null;
        }

    }

    /// <summary>
    /// Relocks the cursor, clears playerHasFinished and hides the container. The ending slides keep
    /// their alpha but are hidden along with it.
    /// </summary>
    public void Button_ContinueWithTheGame()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        S_GeneralControl.instance.playerHasFinished = false;
        storyContainer.SetActive(false);
    }

    public void Button_Quit()
    {
        // Loads the scene at build index 0.
        SceneManager.LoadScene(0);
    }

    private void Update()
    {
        if (!storyHasFinished)
        {
            // The hold must last more than 1 second in a row. At 60 fps that is about 61 frames,
            // and releasing the key restarts the count.
            if (Keyboard.current.spaceKey.isPressed)
            {
                skipCounter += Time.deltaTime;
                if (skipCounter > 1f)
                {
                    ForceFinishStory();
                }
            }
            else
            {
                skipCounter = 0f;
            }
        }
    }

    void ForceFinishStory()
    {
        storyContainer.SetActive(false);
        // Stops the story coroutine and the logo scaling together, mid-fade if need be, leaving
        // slide alphas where they were.
        StopAllCoroutines();

        S_GeneralControl.instance.IntroStoryEnds();
        storyHasFinished = true;
    }

    IEnumerator Coroutine_Story()
    {
        storyContainer.SetActive(true);
        storyHasFinished = false;
        canvasGroup_Slide1.alpha = 0f;
        canvasGroup_Slide2.alpha = 0f;
        canvasGroup_Slide3.alpha = 0f;
        canvasGroup_Slide4.alpha = 0f;
        canvasGroup_Slide5.alpha = 0f;
        canvasGroup_Slide6.alpha = 0f;
        canvasGroup_astervoidLogo.alpha = 0f;

        while (canvasGroup_Slide1.alpha < 1f)
        {
            canvasGroup_Slide1.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        if (!test) yield return new WaitForSeconds(3f);

        while (canvasGroup_Slide2.alpha < 1f)
        {
            canvasGroup_Slide1.alpha -= 2f * Time.deltaTime;
            canvasGroup_Slide2.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_Slide1.alpha = 0f;
        if (!test) yield return new WaitForSeconds(8f);

        while (canvasGroup_Slide3.alpha < 1f)
        {
            canvasGroup_Slide2.alpha -= 2f * Time.deltaTime;
            canvasGroup_Slide3.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_Slide2.alpha = 0f;
        if (!test) yield return new WaitForSeconds(6f);

        while (canvasGroup_Slide4.alpha < 1f)
        {
            canvasGroup_Slide3.alpha -= 2f * Time.deltaTime;
            canvasGroup_Slide4.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_Slide3.alpha = 0f;
        if (!test) yield return new WaitForSeconds(1.5f);

        while (canvasGroup_Slide5.alpha < 1f)
        {
            canvasGroup_Slide4.alpha -= 2f * Time.deltaTime;
            canvasGroup_Slide5.alpha += 1f * Time.deltaTime;
            yield return null;
        }
        canvasGroup_Slide4.alpha = 0f;
        if (!test) yield return new WaitForSeconds(3f);
        
        
        
        // Starts the logo growth in parallel. It keeps running until the StopAllCoroutines below
        // ends it.
        StartCoroutine(Coroutine_AstervoidGameTitle());
        while (canvasGroup_Slide6.alpha < 1f)
        {
            canvasGroup_Slide5.alpha -= 2f * Time.deltaTime;
            canvasGroup_Slide6.alpha += 1f * Time.deltaTime;
            // The logo group follows slide 6 while it fades in, but its own alpha is not changed
            // during the fade-out below.
            canvasGroup_astervoidLogo.alpha = canvasGroup_Slide6.alpha;
            yield return null;
        }
        canvasGroup_Slide5.alpha = 0f;
        containerImage.enabled = false;
        if (!test) yield return new WaitForSeconds(3f);
        while (canvasGroup_Slide6.alpha > 0f)
        {
            // At 0.5 per second, slide 6 takes about 2 seconds to fade out.
            canvasGroup_Slide6.alpha -= 0.5f * Time.deltaTime;
            yield return null;
        }
        storyContainer.SetActive(false);
        // Ends the logo coroutine. With the default holds, about 6 seconds have passed since it
        // started, so the logo stops near scale 1.15 (1 + 0.025 × about 5.95).
        StopAllCoroutines();

        S_GeneralControl.instance.IntroStoryEnds();
        storyHasFinished = true;
    }

    /// <summary>
    /// Grows the logo uniformly at 0.025 per second from scale 1 toward 2, which would take 40
    /// seconds if nothing stopped it.
    /// </summary>
    IEnumerator Coroutine_AstervoidGameTitle()
    {
        yield return new WaitForSeconds(0.05f);
        float currentScale = 1f;
        while (currentScale < 2f)
        {
            astervoidLogo.localScale = Vector3.one * currentScale;
            
            currentScale += 0.0250f * Time.deltaTime;
            yield return null;
        }
    }
}
