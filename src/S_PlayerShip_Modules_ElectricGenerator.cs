/*
 * Acts as the ship's power source: HasElectricity is true while the module is on and its health is
 * above zero, and other modules ask for it through S_PlayerShip. The lever, or the V key, switches
 * the lights, the emission colour of the listed materials and a sound. A hit that destroys the
 * generator switches the lights off and sets the lever to off without notifying.
 */
using ObvoDex.Astervoid;
using UnityEngine;

public class S_PlayerShip_Modules_ElectricGenerator : MonoBehaviour
{
    public bool moduleEnabled;
    [Range(0, 100)]
    public float systemHealth = 100;
    public S_Interactables_BasicLever electricGeneratorLever;
    public MeshRenderer[] meshRendererWithEmission;
    public AudioSource myAudioSource;
    public AudioClip clip_ElectricityOff;
    public AudioClip clip_ElectricityOn;
    public Material[] materialsWithEmission;
    public GameObject screenCanvas;
    public S_UI_Bar statusBar;
    public Transform weakPointTransform;
    public GameObject[] lights;
    void Start()
    {
        electricGeneratorLever.OnLeverStateChanged += LeverHasChangedState;
        // Sets the lever to the starting state without triggering LeverHasChangedState through the
        // event.
        electricGeneratorLever.SetLeverStateNoNotify(moduleEnabled);
        // The audio source is turned off while the starting state is applied, because a disabled
        // AudioSource does not play PlayOneShot. This keeps the on/off clip from sounding at load.
        myAudioSource.enabled = false;
        LeverHasChangedState(moduleEnabled);
        myAudioSource.enabled = true;
    }

    private void OnDestroy()
    {
        electricGeneratorLever.OnLeverStateChanged -= LeverHasChangedState;
    }

    public bool HasElectricity()
    {
        return moduleEnabled && systemHealth > 0;
    }

    void Update()
    {
        if (HasElectricity())
        {
            statusBar.SetValue(systemHealth/100f);
            screenCanvas.SetActive(true);
        }
        else
        {
            screenCanvas.SetActive(false);
        }
        if (UnityEngine.InputSystem.Keyboard.current.vKey.wasPressedThisFrame)
        {
            // The V key toggles the state directly, and the lever object is not moved.
            LeverHasChangedState(!moduleEnabled);
        }
    }

    public void DealDamage(float damage)
    {
        float prevHealth = systemHealth;
        systemHealth -= damage;
        if(systemHealth <= 0)
        {
            systemHealth = 0;
            // Example: at 5 health, a 20 damage hit clamps to 0 and runs SystemBroke once. Hits at
            // 0 health do nothing more.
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

    public void Repair(float repairSpeed)
    {
        systemHealth += repairSpeed * Time.deltaTime;
        if(systemHealth > 100)
        {
            systemHealth = 100;
        }
    }

    public bool IsSystemReady()
    {
        return (systemHealth > 0 && moduleEnabled);
    }
    /// <summary>
    /// moduleEnabled stays as it was; HasElectricity becomes false because health is now 0.
    /// </summary>
    void SystemBroke()
    {
        myAudioSource.PlayOneShot(clip_ElectricityOff);
        foreach (GameObject lightObj in lights)
        {
            lightObj.SetActive(false);
        }
        electricGeneratorLever.SetLeverStateNoNotify(false);
        S_Notifications.instance.ShowSimpleNotification("GENERATOR HAS BEEN DESTROYED");
    }

    void LeverHasChangedState(bool newState)
    {
        moduleEnabled = newState;
        foreach (GameObject lightObj in lights)
        {
            // The lights follow the new state. Emission is set to white when on and black when
            // off.
            lightObj.SetActive(moduleEnabled);
        }
        if (moduleEnabled)
        {
            myAudioSource.PlayOneShot(clip_ElectricityOn);
            foreach (Material emissionMaterial in materialsWithEmission)
            {
                emissionMaterial.SetColor("_EmissionColor", Color.white);
            }
        }
        else
        {
            myAudioSource.PlayOneShot(clip_ElectricityOff);
            foreach (Material emissionMaterial in materialsWithEmission)
            {
                emissionMaterial.SetColor("_EmissionColor", Color.black);
            }
        }
    }
}
