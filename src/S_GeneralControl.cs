/*
 * Central scene controller, reached through a static instance. It records which controller drives
 * the player (first person inside, first person outside, or the ship) and which zone the player is
 * in. It runs the coroutines that switch between controllers. Mode changes take effect on
 * currentControlMode at once, while the controller swap follows behind a blackout fade or after
 * the in-space controller reports it is ready. Each frame, Update enables or disables the ship
 * controller, keeps the audio listener on the first-person camera, handles Escape for pausing and
 * updates the world marker. Other scripts call ShouldStopUpdates to freeze while paused or before
 * the intro story ends.
 */
using System.Collections;
using ObvoDex.Astervoid;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class S_GeneralControl : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no check for an existing value, so a later instance would replace the
    /// earlier one.
    /// </summary>
    public static S_GeneralControl instance;
    
    
    public enum CurrentControlMode {FirstPerson_InsideShip, FirstPerson_OutsideShip, Ship}
    public Transform gravitySource;
    /// <summary>
    /// Set by the ChangeController methods before their transitions finish, so readers see the new
    /// mode during the fade.
    /// </summary>
    public CurrentControlMode currentControlMode;
    public enum PlayerCurrentZone {InsideShip, InVoidChamberOrOutside}
    /// <summary>
    /// Written only by ColliderPlayerDetector.
    /// </summary>
    public PlayerCurrentZone currentPlayerZone;
    
    public CanvasGroup blackoutCanvasGroup;
    public Camera shipCamera;
    public GameObject indicator_CanChangeToPlayer;
    public S_SFX sfx;
    
    
    public BRIDAVAN_FirstPersonControllerRigidbody s_firstPersonController;
    public BRIDAVAN_FirstPersonControllerRigidbodyInSpace s_FirstPersonControllerInSpace;
    public S_EnvironmentGenerator s_AsteroidsGenerator;
    
    public S_ShipController s_ShipController;
    
    public S_PlayerShip_Modules_VoidChamber voidChamber;

    public Transform audioListenerTransform;
    
    /// <summary>
    /// Counts seconds and wraps back into the range 0 to 2π. For example, 6.30 becomes about 0.017
    /// after 2π is subtracted.
    /// </summary>
    public float pi2Loop;
    public bool playerHasFinished;

    public GameObject inGameMenu;
    public M_Portal portal;
    public S_EnemySpawner enemySpawner;
    
    /// <summary>
    /// Set only by IntroStoryEnds. While it is false, ShouldStopUpdates returns true and Escape is
    /// ignored.
    /// </summary>
    public bool gameHasInitiated;//when story finish true;
    public S_Player player;

    private float restartCountdown;

    void Awake()
    {
        // Set before FindReferences so the instance exists by the time other objects' Start
        // methods run.
        instance = this;
        inGameMenu.SetActive(false);
        // Searches include inactive objects, so controllers that start disabled, such as the
        // in-space one, are still found.
        FindReferences();
        indicator_CanChangeToPlayer.SetActive(false);
    }

    /// <summary>
    /// Returns true while the game is paused through timeScale 0, or before the intro story has
    /// ended.
    /// </summary>
    public bool ShouldStopUpdates()
    {
        if (Time.timeScale == 0)
        {
            return true;
        }

        if (!gameHasInitiated)
        {
            return true;
        }

        return false;
    }


    public void IntroStoryEnds()
    {
        gameHasInitiated = true;
    }
    
    void Start()
    {
        // The screen starts fully black and fades out at 2 alpha per second, which takes about 0.5
        // s.
        blackoutCanvasGroup.alpha = 1;
        StartCoroutine(InitialFadeOutBlackOut());
        S_UI_WorldPositionMarker.instance.SetMarkerActive(true);
    }

    void FindReferences()
    {
        // FindAnyObjectByType returns one match, so each type is expected to exist once in the
        // scene.
        s_ShipController = FindAnyObjectByType<S_ShipController>(FindObjectsInactive.Include);
        s_firstPersonController = FindAnyObjectByType<BRIDAVAN_FirstPersonControllerRigidbody>(FindObjectsInactive.Include);
        s_FirstPersonControllerInSpace = FindAnyObjectByType<BRIDAVAN_FirstPersonControllerRigidbodyInSpace>(FindObjectsInactive.Include);
        s_AsteroidsGenerator = FindAnyObjectByType<S_EnvironmentGenerator>(FindObjectsInactive.Include);
        portal = FindAnyObjectByType<M_Portal>(FindObjectsInactive.Include);
        enemySpawner = FindAnyObjectByType<S_EnemySpawner>(FindObjectsInactive.Include);
    }
    
    
    /// <summary>
    /// Raises alpha by 2 per second until it reaches 1. Because it scales by Time.deltaTime, it
    /// makes no progress while timeScale is 0.
    /// </summary>
    IEnumerator FadeInBlackOut()
    {
        while (blackoutCanvasGroup.alpha < 1)
        {
            blackoutCanvasGroup.alpha += 2 * Time.deltaTime;
            yield return null;
        }
    }
    
    /// <summary>
    /// Same as the parameterless version but at the given rate. For example, 0.75 takes about 1.33
    /// s to reach full black.
    /// </summary>
    IEnumerator FadeInBlackOut(float speed)
    {
        while (blackoutCanvasGroup.alpha < 1)
        {
            blackoutCanvasGroup.alpha += speed * Time.deltaTime;
            yield return null;
        }
    }

    
    IEnumerator InitialFadeOutBlackOut()
    {
        while (blackoutCanvasGroup.alpha > 0)
        {
            blackoutCanvasGroup.alpha -= 2 * Time.deltaTime;
            yield return null;
        }
    }
    
    IEnumerator FadeOutBlackOut()
    {
        while (blackoutCanvasGroup.alpha > 0)
        {
            blackoutCanvasGroup.alpha -= 2 * Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Only fades in. The screen stays black until ExternalFadeOutBlackout is called.
    /// </summary>
    public void ExternalBlackout()
    {
        StartCoroutine(FadeInBlackOut(0.75f));
    }
    
    public void ExternalFadeOutBlackout()
    {
        StartCoroutine(FadeOutBlackOut());
    }
    
    
    
    /// <summary>
    /// Both InsideShip and Cockpit count as inside the ship. Any other collider type leaves the
    /// zone unchanged.
    /// </summary>
    public void ColliderPlayerDetector(S_PlayerShip_ColliderDetector.ColliderType c)
    {
        switch (c)
        {
            case S_PlayerShip_ColliderDetector.ColliderType.InsideShip:
            {
                currentPlayerZone = PlayerCurrentZone.InsideShip;
                break;
            }

            case S_PlayerShip_ColliderDetector.ColliderType.Cockpit:
            {
                currentPlayerZone = PlayerCurrentZone.InsideShip;
                break;
            }
                
            case S_PlayerShip_ColliderDetector.ColliderType.VoidChamber:
            {
                currentPlayerZone = PlayerCurrentZone.InVoidChamberOrOutside;
                break;
            }
        }
    }
    
    void Update()
    {
        // Written every frame, so the ship controller is re-enabled even if something else
        // disables it, unless playerHasFinished is set.
        if (playerHasFinished)
        {
            s_ShipController.enabled = false;
        }
        else
        {
            s_ShipController.enabled = true;
        }
        
        pi2Loop += Time.deltaTime;
        if(pi2Loop > Mathf.PI*2)pi2Loop -= Mathf.PI*2;
        else restartCountdown = 0;
        
        
        // The listener follows the first-person camera in every mode, including while flying the
        // ship.
        audioListenerTransform.position = s_firstPersonController.playerCamera.transform.position;
        switch (currentControlMode)
        {
            case CurrentControlMode.FirstPerson_InsideShip:
                break;
            
            case CurrentControlMode.FirstPerson_OutsideShip:
                break;
            
            case CurrentControlMode.Ship:
                break;
        }

        // Si ese playing el juego por el story, no tiene sentido que se le deje pausar
        if (gameHasInitiated && !playerHasFinished)
        {
            // Update still runs at timeScale 0, so the same key both opens the menu and resumes
            // from it.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (Time.timeScale == 0)
                {
                    ResumeGame();
                }
                else
                {
                    EscapePressed();
                }
            }
        }

        // Runs every frame, including while paused.
        MarkerLogic();
    }

    #region IN GAME MENU

    /// <summary>
    /// Frees the cursor so the in-game menu can be clicked, then freezes time.
    /// </summary>
    public void EscapePressed()
    {
        sfx.UI_Click();
        inGameMenu.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        PauseGame();
    }

    /// <summary>
    /// Locks and hides the cursor again for gameplay before restoring timeScale to 1.
    /// </summary>
    public void ResumeGame()
    {
        sfx.UI_Click();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        inGameMenu.SetActive(false);
        UnpauseGame();
    }
    
    void PauseGame()
    {
        Time.timeScale = 0;
    }

    void UnpauseGame()
    {
        Time.timeScale = 1;
    }
    
    #endregion


    #region PLAYER FORCE CONTROLS


    /// <summary>
    /// Forces the chamber into its open-to-outside state without running its timed cycle, then
    /// switches the player to the in-space controller.
    /// </summary>
    public void PlayerIsOutsideTheShipSomehow()
    {
        voidChamber.SetChamberState(S_PlayerShip_Modules_VoidChamber.ChamberState.OpenToTheOutside);
        ChangeController_PlayerInsideToPlayerOutside();
    }
    #endregion
    
    #region CONTROLLERS LOGIC

    /// <summary>
    /// The guard makes repeat calls do nothing. The mode changes before the fade, so ship input
    /// starts being read while the screen is still darkening.
    /// </summary>
    public void ChangeController_PlayerToShip()
    {
        if (currentControlMode != CurrentControlMode.Ship)
        {
            currentControlMode = CurrentControlMode.Ship;
            StartCoroutine(Coroutine_ChangeFromFirstPersonInsideToShipController());
        }
    }

    /// <summary>
    /// Stops the ship and resets its camera before the fade back to first person begins.
    /// </summary>
    public void ChangeController_ShipToPlayer()
    {
        if (currentControlMode != CurrentControlMode.FirstPerson_InsideShip)
        {
            currentControlMode = CurrentControlMode.FirstPerson_InsideShip;
            s_ShipController.PlayerLeavesCaptainsSeat();
            StartCoroutine(Coroutine_ChangeFromShipToFirstPersonInsideController());
        }
    }

    public void ChangeController_PlayerInsideToPlayerOutside()
    {
        if (currentControlMode != CurrentControlMode.FirstPerson_OutsideShip)
        {
            currentControlMode = CurrentControlMode.FirstPerson_OutsideShip;
            StartCoroutine(Coroutine_ChangeFromFirstPersonInsideToFirstPersonOutside());
        }
    }
    
    public void ChangeController_PlayerOutsideToPlayerInside()
    {
        if (currentControlMode != CurrentControlMode.FirstPerson_InsideShip)
        {
            currentControlMode = CurrentControlMode.FirstPerson_InsideShip;
            StartCoroutine(Coroutine_ChangeFromFirstPersonOutsideToFirstPersonInside());
        }
    }
    
    /// <summary>
    /// Fades to full black at 2 per second, swaps the first-person controller into ship mode and
    /// turns on the ship camera, then fades back out.
    /// </summary>
    IEnumerator Coroutine_ChangeFromFirstPersonInsideToShipController()
    {
        yield return StartCoroutine(FadeInBlackOut());
        s_firstPersonController.SetControlMode_Ship();
        shipCamera.enabled = true;
        yield return StartCoroutine(FadeOutBlackOut());
    }
    
    IEnumerator Coroutine_ChangeFromShipToFirstPersonInsideController()
    {
        yield return StartCoroutine(FadeInBlackOut());
        s_firstPersonController.SetControlMode_PlayerInsideShip();
        shipCamera.enabled = false;
        yield return StartCoroutine(FadeOutBlackOut());
    }
    
    /// <summary>
    /// Waits one frame, then swaps to the in-space controller. The body is moved to the camera's
    /// position so the new controller starts where the view was.
    /// </summary>
    IEnumerator Coroutine_ChangeFromFirstPersonInsideToFirstPersonOutside()
    {
        yield return null;
        s_firstPersonController.enabled = false;

        s_FirstPersonControllerInSpace.enabled = true;
        s_firstPersonController.transform.position = s_firstPersonController.playerCamera.position;
        s_FirstPersonControllerInSpace.InitializeController();
        sfx.GoOutSpace();
    }
    
    /// <summary>
    /// Asks the in-space controller to start its return, then checks its ready flag once per frame.
    /// Until that flag is true, the inside controller stays disabled.
    /// </summary>
    IEnumerator Coroutine_ChangeFromFirstPersonOutsideToFirstPersonInside()
    {
        yield return null;
        
        s_FirstPersonControllerInSpace.TransitionToControllersInsideShip();

        while (!s_FirstPersonControllerInSpace.transitionToInsideReady)
        {
            yield return null;
        }
        sfx.ReturnToShip();
        s_firstPersonController.enabled = true;
        s_firstPersonController.SetControlMode_PlayerInsideShip();
        s_FirstPersonControllerInSpace.enabled = false;
    }
    

    /// <summary>
    /// Unlike ChangeController_ShipToPlayer, this has no guard and does not call
    /// PlayerLeavesCaptainsSeat, so it always runs the fade.
    /// </summary>
    public void ChangeController_FirstPersonInsideShip()
    {
        currentControlMode = CurrentControlMode.FirstPerson_InsideShip;
        StartCoroutine(Coroutine_ChangeFromShipToFirstPersonInsideController());
    }
    
    /// <summary>
    /// Only records the mode; no controller swap or coroutine follows.
    /// </summary>
    public void ChangeController_FirstPersonOutsideShip()
    {
        currentControlMode = CurrentControlMode.FirstPerson_OutsideShip;
    }
    #endregion
    
    /// <summary>
    /// Reloads the current scene by its build index.
    /// </summary>
    private void RestartApp()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    
    #region MARKER

    /// <summary>
    /// When the player is outside, the marker points at the ship once they are more than 35 units
    /// from the ship model. Once the voidolite goal is met, in any other mode the marker points at
    /// the completed portal when it is more than 35 units away. In all other cases the marker is
    /// hidden.
    /// </summary>
    private void MarkerLogic()
    {
        if (player.VoidoliteGoalAccomplished())
        {
            if (currentControlMode == CurrentControlMode.FirstPerson_OutsideShip)
            {
                // Distance is measured to playerShipModel, but the marker is given the playerShip
                // transform.
                if (Vector3.Distance(s_ShipController.playerShipModel.transform.position,
                        s_firstPersonController.transform.position) > 35)
                {
                    S_UI_WorldPositionMarker.instance.DisplayShipPosition(s_ShipController.playerShip.transform);
                    S_UI_WorldPositionMarker.instance.SetMarkerActive(true);
                }
                else
                {
                    S_UI_WorldPositionMarker.instance.SetMarkerActive(false);
                }
            }
            else
            {
                if (Vector3.Distance(portal.completePortal.transform.position,
                        s_firstPersonController.transform.position) > 35)
                {
                    S_UI_WorldPositionMarker.instance.DisplayPortalPosition(portal.completePortal.transform);
                    S_UI_WorldPositionMarker.instance.SetMarkerActive(true);
                }
                else
                {
                    S_UI_WorldPositionMarker.instance.SetMarkerActive(false);
                }
            }
        }
        else
        {
            if (currentControlMode == CurrentControlMode.FirstPerson_OutsideShip)
            {
                if (Vector3.Distance(s_ShipController.playerShipModel.transform.position,
                        s_firstPersonController.transform.position) > 35)
                {
                    S_UI_WorldPositionMarker.instance.DisplayShipPosition(s_ShipController.playerShip.transform);
                    S_UI_WorldPositionMarker.instance.SetMarkerActive(true);
                }
                else
                {
                    S_UI_WorldPositionMarker.instance.SetMarkerActive(false);
                }
            }
            else
            {
                S_UI_WorldPositionMarker.instance.SetMarkerActive(false);
            }
        }
    }
    
    #endregion
}
