/*
 * Holds the player's shared state: a static instance, counts of collected resources, the voidolite
 * goal, the alive flag and the gameplay HUD. Start hides the HUD, starts a fade-in that waits for
 * the game to begin, resets counters and respawns. Each frame after that, Update copies counters
 * into the texts and bar. Respawn and death flip isAlive and raise the static OnAliveStatusChanged
 * event. Stamina and health helpers work on the linked health system, which other scripts reach
 * through this object.
 */
using System.Collections;
using System.Collections.Generic;
using ObvoDex.Astervoid;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class S_Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last instance awakened wins.
    /// </summary>
    public static S_Player instance;
    public S_Player_WeaponSystem weaponSystem;
    public S_Player_HealthSystem healthSystem;

    public Transform playerTransform;
    public int oilUnits = 0;
    public int energyUnits = 0;
    public int spaceDebrisUnits = 0;
    /// <summary>
    /// Repair points left from the scrap unit already used. Repairing refills it to 100 from one
    /// scrap.
    /// </summary>
    public float remainingDebrisToUse = 0;
    public float debrisConsumeRate = 15;

    public int voidoliteUnits = 0;
    public int voidoliteNeeded = 20;

    public TMP_Text text_Oil;
    public TMP_Text text_Energy;
    public TMP_Text text_Debris;
    public S_UI_Bar voidoliteBar;
    public CanvasGroup gameplayCanvas;

    public bool isAlive = true;
    public delegate void AliveStatusChanged(bool state);
    /// <summary>
    /// Static, so subscribers hear about any S_Player without holding a reference.
    /// </summary>
    public static event AliveStatusChanged OnAliveStatusChanged;
    private void Awake()
    {
        instance = this;

    }
    void Start()
    {
        voidoliteBar.gameObject.SetActive(false);
        gameplayCanvas.alpha = 0.0f;

        StartCoroutine( Coroutine_WaitForGameStarts() );

        playerTransform = S_GeneralControl.instance.s_firstPersonController.transform;
        oilUnits = 0;
        energyUnits = 0;
        remainingDebrisToUse = 0;
        spaceDebrisUnits = 0;
        voidoliteUnits = 0;

        RespawnPlayer();
    }

    public void DisplayVoidoliteTargetBar()
    {
        voidoliteBar.gameObject.SetActive(true);
    }

    public void HideVoidoliteTargetBar()
    {
        voidoliteBar.gameObject.SetActive(false);
    }

    IEnumerator Coroutine_WaitForGameStarts()
    {
        // Waits one frame, then until the game has started, then raises alpha by deltaTime per
        // frame, a fade of about one second.
        yield return null;
        while (S_GeneralControl.instance.gameHasInitiated == false)
        {
            yield return null;
        }

        while (gameplayCanvas.alpha < 1.0f)
        {
            gameplayCanvas.alpha += Time.deltaTime;
            yield return null;
        }
    }

    void Update()
    {
        text_Oil.text = oilUnits.ToString();
        text_Energy.text = energyUnits.ToString();
        text_Debris.text = spaceDebrisUnits.ToString();
        // Goal progress as a fraction: 5 of 20 gives 0.25.
        voidoliteBar.SetValue((float)voidoliteUnits / (float)voidoliteNeeded);
        if( Keyboard.current.xKey.wasPressedThisFrame == true )
        {
            // Pressing X deals 20 damage by the same path as DealDamage, so it can cause death.
            DamagePlayer(20);
        }

        // Space respawns only while dead.
        if( isAlive == false && Keyboard.current.spaceKey.wasPressedThisFrame == true )
        {
            RespawnPlayer();
        }


    }

    public enum CollectedObjectType
    {
        Oil,
        Energy,
        SpaceDebris,
        Voidolite
    }

    public void ObjectCollected( CollectedObjectType type )
    {
        // Each type adds one unit and shows a notification. A value not listed changes nothing.
        switch (type)
        {
            case CollectedObjectType.Oil:
                oilUnits += 1;
                S_Notifications.instance.ShowSimpleNotification("Oil mineral collected");
                break;
            case CollectedObjectType.Energy:
                energyUnits += 1;
                S_Notifications.instance.ShowSimpleNotification("Energy mineral collected");
                break;
            case CollectedObjectType.SpaceDebris:
                spaceDebrisUnits += 1;
                S_Notifications.instance.ShowSimpleNotification("Metal scraps collected");
                break;            
            case CollectedObjectType.Voidolite:
                voidoliteUnits += 1;
                S_Notifications.instance.ShowSimpleNotification("Voidolite mineral collected");
                break;
        }
    }

    public void RespawnPlayer()
    {
        // Order matters: health is refilled and the walking controller enabled and set up before
        // the body is placed. SetControlMode_PlayerInsideShip snaps to the floor plane, but the
        // two lines after it overwrite position and facing with the respawn origin's.
        isAlive = true;
        healthSystem.NuevoJuego();
        S_PlayerShip.instance.voidChamber.PlayerRespawn();
        S_GeneralControl.instance.s_firstPersonController.enabled = true;
        S_GeneralControl.instance.s_FirstPersonControllerInSpace.enabled = false;
        S_GeneralControl.instance.currentControlMode = S_GeneralControl.CurrentControlMode.FirstPerson_InsideShip;
        S_GeneralControl.instance.sfx.ReturnToShip();
        S_GeneralControl.instance.s_firstPersonController.SetControlMode_PlayerInsideShip();
        playerTransform.position = S_PlayerShip.instance.rechargeStation.respawnOriginTransform.position;
        playerTransform.forward = S_PlayerShip.instance.rechargeStation.respawnOriginTransform.forward;
        
        // Raised last so listeners see the player alive and back in inside-ship mode. The null
        // check covers no subscribers.
        if (OnAliveStatusChanged != null)
        {
            OnAliveStatusChanged( isAlive );
        }
    }

    public void Repairing()
    {
            // Meant to run each frame of repair. An empty budget takes one scrap and refills to
            // 100 without draining that frame. At 15 per second one scrap lasts about 6.7 s. With
            // no scraps nothing happens.
            if (remainingDebrisToUse <= 0)
            {
                if (spaceDebrisUnits > 0)
                {
                    spaceDebrisUnits--;
                    remainingDebrisToUse = 100;
                }
            }
            else
            {
                remainingDebrisToUse -= debrisConsumeRate * Time.deltaTime;
            }
    }

    public bool CanRepair()
    {
        // Repair and drilling both need at least 10 stamina.
        return healthSystem.currentStamina >= 10.0f;
    }

    public bool CanDrill()
    {
        return healthSystem.currentStamina >= 10.0f;
    }

    public bool HasStamina( float amount )
    {
        return healthSystem.currentStamina >= amount;
    }

    public void ConsumeStamina(  float amount )
    {
        // Stamina is lowered even if it is below the amount, then clamped at 0. HasStamina is the
        // check callers can make first.
        healthSystem.currentStamina -= amount;
        if( healthSystem.currentStamina < 0)
        {
            healthSystem.currentStamina = 0;
        }
    }

    public void StaminaRestoreOilDrink()
    {
        // The drink adds 100, capped at maxStamina.
        healthSystem.currentStamina += 100;
        if (healthSystem.currentStamina > healthSystem.maxStamina)
        {
            healthSystem.currentStamina = healthSystem.maxStamina;
        }
    }

    public void DamagePlayer( float damage )
    {
        healthSystem.Damage(damage);
        // Death fires only on the change from alive, so more hits at zero health do not raise the
        // event again.
        if( healthSystem.currentHealth <= 0.0f)
        {
            if (isAlive == true)
            {
                PlayerDead();
            }
        }
    }

    public bool VoidoliteGoalAccomplished()
    {
        // At or above the goal counts, so extra units still pass.
        return ( voidoliteUnits >= voidoliteNeeded );
    }

    public float VoidoliteAccomplishPercentage()
    {
        return ((float)voidoliteUnits / (float)voidoliteNeeded);
    }

    public void PlayerDead()
    {
        // Only the flag and event change here. The controllers and health regen check isAlive
        // themselves each frame.
        isAlive = false;
        if (OnAliveStatusChanged != null)
        {
            OnAliveStatusChanged(isAlive);
        }
    }
}
