/*
 * Keeps thruster health and an on/off state that follows a lever. UseThruster refreshes a
 * 0.1-second window and starts the loop sound, and Update stops the sound once calls stop and the
 * window runs out. Without ship power, or with the module off, the screen is hidden and the sound
 * stops at once. ThrustersAreOn combines power, the on/off state and health.
 */
using UnityEngine;
using ObvoDex.Astervoid;

public class S_PlayerShip_Modules_Thrusters : MonoBehaviour
{
    public bool moduleEnabled;
    [Range(0, 100)]
    public float systemHealth = 100;
    public S_Interactables_BasicLever moduleLever;
    public GameObject screenCanvas;
    public S_UI_Bar statusBar;
    public Transform weakPointTransform;
    public AudioSource audioSourceLoopThruster;
    public AudioClip clip_ThrustersFromInside;
    public AudioClip clip_ThrustersFromOutside;

    float audioLoopCooldown;
    void Start()
    {
        moduleLever.OnLeverStateChanged += LeverHasChanged;
        // Syncs the lever to moduleEnabled without calling LeverHasChanged.
        moduleLever.SetLeverStateNoNotify(moduleEnabled);
    }
    private void OnDestroy()
    {
        moduleLever.OnLeverStateChanged -= LeverHasChanged;
    }
    public bool IsSystemReady()
    {
        return (systemHealth > 0 && moduleEnabled);
    }
    /// <summary>
    /// Gives the same result as IsSystemReady. Neither checks electricity, unlike ThrustersAreOn.
    /// </summary>
    public bool ReadyForTravel()
    {
        return (moduleEnabled && systemHealth > 0);
    }
    public void LeverHasChanged(bool state)
    {
        moduleEnabled = state;
    }

    public void Repair(float repairSpeed)
    {
        systemHealth += repairSpeed * Time.deltaTime;
        if (systemHealth > 100)
        {
            systemHealth = 100;
        }
    }

    public void UseThruster(bool fromInside)
    {
        Debug.Log("Using thrusters");
        // The sound lasts about 0.1 seconds past the last call, so a caller must keep calling this
        // while thrusting.
        audioLoopCooldown = 0.1f;
        if (fromInside)
        {
            audioSourceLoopThruster.clip = clip_ThrustersFromInside;
        }
        else
        {
            audioSourceLoopThruster.clip = clip_ThrustersFromOutside;
        }
        // Play is only called when the source is silent, so repeated calls do not restart the
        // loop.
        if (audioSourceLoopThruster.isPlaying == false)
        {
            audioSourceLoopThruster.Play();
        }

        
    }
    
    void Update()
    {
        if (S_PlayerShip.instance.HasElectricity() && moduleEnabled)
        {
            statusBar.SetValue(systemHealth / 100f);
            screenCanvas.SetActive(true);
            if (audioLoopCooldown > 0)
            {
                audioLoopCooldown -= Time.deltaTime;
                
            }
            else
            {
                audioSourceLoopThruster.Stop();
            }
        }
        else
        {
            screenCanvas.SetActive(false);
            // The window is cleared, so the sound does not resume when power comes back.
            audioLoopCooldown = 0;
            audioSourceLoopThruster.Stop();
        }
    }


    public void DealDamage(float damage)
    {
        float prevHealth = systemHealth;
        // Health clamps at 0 and only the hit that brings it to zero reports the break; other hits
        // raise the under-attack notice.
        systemHealth -= damage;
        if (systemHealth <= 0)
        {
            systemHealth = 0;
            if (prevHealth > 0)
            {
                SystemBroke();
            }
        }
        else
        {
            S_PlayerShip.instance.ShipUnderAttack();
        }
    }
    void SystemBroke()
    {
        S_Notifications.instance.ShowSimpleNotification("THRUSTERS HAS BEEN DESTROYED");
    }

    public bool ThrustersAreOn()
    {
        // Example: power on, lever on and 40 health gives true; the same with 0 health gives
        // false.
        return S_PlayerShip.instance.HasElectricity() && moduleEnabled && systemHealth > 0;
    }
}
