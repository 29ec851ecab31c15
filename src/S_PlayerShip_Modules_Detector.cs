/*
 * Keeps the detector's health and its on/off state, which follows a lever. Each frame that the
 * ship has electricity and the module is on, it shows the screens and the health bar, and spins
 * the dish antenna only while health is above zero. Otherwise it hides all three canvases. Repair
 * and DealDamage keep health between 0 and 100.
 */
using ObvoDex.Astervoid;
using UnityEngine;

public class S_PlayerShip_Modules_Detector : MonoBehaviour
{
    public bool moduleEnabled = true;
    [Range(0, 100)]
    public float systemHealth = 100;
    public Transform dishAntenna;
    public GameObject canvasEnemyDetection;
    public GameObject canvasResourcesDetection;
    public S_Interactables_BasicLever moduleLever;
    public GameObject screenCanvas;
    public S_UI_Bar statusBar;
    public Transform weakPointTransform;
    void Start()
    {
        FindReferences();
        // Subscribes first, then sets the lever without notifying, so the lever matches
        // moduleEnabled without calling back into this class.
        moduleLever.OnLeverStateChanged += LeverHasChanged;
        moduleLever.SetLeverStateNoNotify(moduleEnabled);
    }
    void FindReferences()
    {
        // Looks the antenna up by scene object name, replacing any value set in the inspector; if
        // no object has that name, .transform throws.
        dishAntenna = GameObject.Find("PlayerShip_Detector_DishAntenna").transform;
    }

    public void Repair(float repairSpeed)
    {
        // Scaled by Time.deltaTime, so repairSpeed is health per second when this is called once
        // per frame. Example: a rate of 10 over 0.5 seconds adds 5.
        systemHealth += repairSpeed * Time.deltaTime;
        if (systemHealth > 100)
        {
            systemHealth = 100;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler, so the lever no longer calls into this destroyed module.
        moduleLever.OnLeverStateChanged -= LeverHasChanged;
    }

    public void LeverHasChanged(bool state)
    {
        moduleEnabled = state;
    }

    public bool IsSystemReady()
    {
        // Does not check the ship's electricity; Update checks that separately.
        return (systemHealth > 0 && moduleEnabled);
    }

    public void EnergyConditionsStateChages()
    {
        
    }

    public void DealDamage(float damage)
    {
        float prevHealth = systemHealth;
        // Health clamps at 0; the broken notice fires only on the hit that takes it from above
        // zero to zero or below.
        systemHealth -= damage;
        if (systemHealth <= 0)
        {
            systemHealth = 0;
            // Example: at 10 health, a 25 damage hit leaves -15, which clamps to 0 and reports the
            // break. A later hit starts from 0 and reports nothing.
            if (prevHealth > 0)
            {
                SystemBroke();
            }
        }
        else
        {
            // Any hit that leaves health above zero also raises the under-attack notice.
            S_PlayerShip.instance.ShipUnderAttack();
        }
    }
    void SystemBroke()
    {
        S_Notifications.instance.ShowSimpleNotification("DETECTOR HAS BEEN DESTROYED");
    }

    void Update()
    {
        if (S_PlayerShip.instance.HasElectricity() && moduleEnabled)
        {
            // The bar is only refreshed while powered and on, so it keeps its last value while the
            // module is off.
            statusBar.SetValue(systemHealth / 100f);
            screenCanvas.SetActive(true);
            canvasEnemyDetection.SetActive(true);
            canvasResourcesDetection.SetActive(true);
            if (systemHealth > 0)
            {
                PerformAntennaFunction();
            }
        }
        else
        {
            screenCanvas.SetActive(false);
            canvasEnemyDetection.SetActive(false);
            canvasResourcesDetection.SetActive(false);
        }
    }

    void PerformAntennaFunction()
    {
        // Rotate uses local space by default, so the dish turns 30 degrees per second about its
        // own Z axis.
        dishAntenna.Rotate(Vector3.forward * Time.deltaTime * 30);
    }
}
