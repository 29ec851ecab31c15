/*
 * Watches the mined voidolite total and the portal each frame to drive the end of a run. Once
 * enough voidolite is mined, it swaps the mining indicator for the portal prompt. Once the portal
 * reports that the player has left, it marks the game finished and asks the story script to play
 * its ending. Both indicators start hidden in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class S_EndScreen : MonoBehaviour
{
    public S_IntroductionToGame storyScript;

    public GameObject voidoliteMinedIndicator;
    public GameObject endScreenIndicator;
    public GameObject crossThePortalMessage;

    public M_Portal portal;

    public bool playerHasExitWorld;

    private bool enabledreplay;

    void Start()
    {
        crossThePortalMessage.SetActive(false);
        endScreenIndicator.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // K takes the same finish path as the portal. Repeated presses do nothing more, because
        // EndingStory ignores every call after the first.
        if (Input.GetKeyDown(KeyCode.K))
        {
            S_GeneralControl.instance.playerHasFinished = true;
            storyScript.EndingStory();
        }

        // The checks stop once the ship has crossed the portal, so Continue hands the game back.
        if (!playerHasExitWorld)
        {
            // Nothing in this class turns the prompt back off, so it stays shown once the
            // requirement has been met.
            if (S_GeneralControl.instance.player.voidoliteUnits >= S_GeneralControl.instance.player.voidoliteNeeded)
            {
                voidoliteMinedIndicator.SetActive(false);
                crossThePortalMessage.SetActive(true);
            }

            if (portal.playerExitsWithPortal)
            {
                // The flag is set first so that this block runs on a single frame only.
                playerHasExitWorld = true;
                S_GeneralControl.instance.playerHasFinished = true;
                storyScript.EndingStory();
            }
        }
    }

    IEnumerator Coroutine_Ending()
    {
        crossThePortalMessage.SetActive(false);

        S_GeneralControl.instance.playerHasFinished = true;
        S_GeneralControl.instance.ExternalBlackout();

        yield return new WaitForSeconds(2f);

        endScreenIndicator.SetActive(true);
        enabledreplay = true;
    }
}
