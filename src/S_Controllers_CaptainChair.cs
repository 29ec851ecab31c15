/*
 * Lets the player take the captain's chair to fly the ship and press F to get back on foot.
 * Interact saves the first-person controller's local position and hands control to the ship.
 * Update puts the player back at that spot on F and returns control. A shared one-second cooldown
 * blocks an instant switch back in either direction, and Highlight keeps the chair highlight shown
 * for 0.1 s after each call.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class S_Controllers_CaptainChair : MonoBehaviour
{

    public bool nearCaptainChair;
    float triggerCounter=0;

    public Vector3 playerSitPosition;

    private float cooldown;
    private float countdown;

    public GameObject chairHihglight;
    
    private void Start()
    {
    }

    /// <summary>
    /// Meant to be called every frame while the chair is targeted; the highlight drops about 0.1 s
    /// after the calls stop.
    /// </summary>
    public void Highlight()
    {
        countdown = 0.1f;
        this.enabled = true;
    }

    public void Interact()
    {
        if (cooldown <= 0 && S_GeneralControl.instance.currentControlMode != S_GeneralControl.CurrentControlMode.Ship)
        {
            playerSitPosition = S_GeneralControl.instance.s_firstPersonController.transform.localPosition;
            S_GeneralControl.instance.ChangeController_PlayerToShip();
            cooldown = 1;
        }
    }
    
    void Update()
    {
        if (countdown >= 0)
        {
            chairHihglight.SetActive(true);
            countdown -= Time.deltaTime;
        }
        else
        {
            chairHihglight.SetActive(false);
        }

        // The indicator shows only when F would actually work: in ship mode with the cooldown
        // over.
        if (cooldown <= 0 && S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            S_GeneralControl.instance.indicator_CanChangeToPlayer.SetActive(true);
        }
        else
        {
            S_GeneralControl.instance.indicator_CanChangeToPlayer.SetActive(false);
        }
        
        // Returning here skips the F check until the cooldown has run out.
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            return;
        }

        if (S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            if (Keyboard.current.fKey.wasPressedThisFrame)
            {
                S_GeneralControl.instance.s_firstPersonController.transform.localPosition = playerSitPosition;
                S_GeneralControl.instance.ChangeController_ShipToPlayer();
                cooldown = 1;
            }
        }
    }
}
