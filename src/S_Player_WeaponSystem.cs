/*
 * Drives the player's three hand tools, indices 0 to 2, chosen by scroll wheel or the 1 to 3 keys.
 * Index 0 is a swing that hits by capsule overlap; 1 and 2 are a drill and a welder that spend
 * stamina on every frame the left button is held. Update runs only when S_GeneralControl allows
 * updates and the player is alive. It takes no tool input during the attack cooldown or in ship
 * mode. Switching tools shows only the matching object in animatorObjects and raises
 * OnToolHasChanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class S_Player_WeaponSystem : MonoBehaviour
{
    public delegate void ToolHasChanged(int toolIndex);
    /// <summary>
    /// Raised with the new index after every switch, including a key press for the tool already
    /// held.
    /// </summary>
    public static event ToolHasChanged OnToolHasChanged;
    public Animator weaponAnimator;
    public GameObject[] animatorObjects;
    public float staminaConsumedPerAttack = 10f;
    /// <summary>
    /// Per-second rates, scaled by Time.deltaTime on each frame the tool runs.
    /// </summary>
    public float staminaConsumedDrillingPerSecond = 5f;
    public float staminaConsumedWeldingPerSecond = 5f;
    public float attackCooldown;
    public float attackDistance = 1.5f;
    public float attackRadius = 0.25f;
    public float damagePerWeapon = 35f;
    public LayerMask affectAttackLayermask;
    public AudioSource myAudioSourceUI;
    public AudioSource myAudioSourceSFX;
    public AudioClip attackSound;
    public AudioClip clip_ChangeTool;
    /// <summary>
    /// Must stay within 0 to 2 and within animatorObjects, because Start and NotifyToolChanged
    /// index that array with it.
    /// </summary>
    public int currentWeaponToolIndex;

    public Transform drillRotationalPart;
    public Animator drillAnimator;
    public Animator weldingMachineAnimator;
    public float drillSpeed = -1000f;

    public AudioSource audioSourceLoop;
    public AudioClip clip_DrillingLoop;
    public AudioClip clip_WeldingLoop;
    public float audioLoopToolCooldown;

    // Start is called before the first frame update
    void Start()
    {
        drillAnimator.SetBool("Using", false);
        weldingMachineAnimator.SetBool("Using", false);
        foreach (GameObject obj in animatorObjects)
        {
            obj.SetActive(false);
        }

        animatorObjects[currentWeaponToolIndex].SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (S_GeneralControl.instance.ShouldStopUpdates())
        {
            return;
        }
        
        if (!S_GeneralControl.instance.player.isAlive)
        {
            return;
        }

        // Counts down in unscaled time, so the time scale does not stretch it. The audio loop
        // timer below uses scaled time instead.
        if (attackCooldown > 0f)
        {
            attackCooldown -= Time.unscaledDeltaTime;
        }
        else if (S_GeneralControl.instance.currentControlMode != S_GeneralControl.CurrentControlMode.Ship)
        {
            CheckChangeWeaponInput();
            
            // Reset every frame so the Using flags stay true only on frames where UsingDrill or
            // UsingWelding runs.
            drillAnimator.SetBool("Using", false);
            weldingMachineAnimator.SetBool("Using", false);

            switch (currentWeaponToolIndex)
            {
                case 0:
                    BaseballBatLogic();
                    break;
                case 1:
                    audioSourceLoop.clip = clip_DrillingLoop;
                    DrillLogic();
                    break;
                case 2:
                    audioSourceLoop.clip = clip_WeldingLoop;
                    WeldingLogic();
                    break;
            }
        }

        // Each use frame sets this timer to 0.1 seconds, so the loop source shuts off about 0.1
        // seconds after the button is released.
        if (audioLoopToolCooldown > 0f)
        {
            audioLoopToolCooldown -= Time.deltaTime;
            audioSourceLoop.gameObject.SetActive(true);
        }
        else
        {
            audioSourceLoop.gameObject.SetActive(false);
        }
    }

    void BaseballBatLogic()
    {
        if (Mouse.current.leftButton.wasPressedThisFrame)
        {
            // The stamina check only gates the swing. Attack spends the stamina and sets the 0.5
            // second cooldown at once, while hits are resolved 0.1 seconds later.
            if (S_GeneralControl.instance.player.HasStamina(staminaConsumedPerAttack))
            {
                StartCoroutine(Coroutine_Attack());
            }
        }
    }
    void DrillLogic()
    {
        if (Mouse.current.leftButton.isPressed)
        {
            if (S_GeneralControl.instance.player.CanDrill())
            {
                UsingDrill();
            }
        }
    }
    void UsingDrill()
    {
        audioLoopToolCooldown = 0.1f;

        drillRotationalPart.Rotate(Vector3.up, drillSpeed * Time.deltaTime);
        drillAnimator.SetBool("Using", true);
        // At 5 per second and 60 fps, each frame spends about 0.083 stamina.
        S_GeneralControl.instance.player.ConsumeStamina(staminaConsumedDrillingPerSecond * Time.deltaTime);
    }
    void WeldingLogic()
    {
        if (Mouse.current.leftButton.isPressed)
        {
            if (S_GeneralControl.instance.player.CanRepair())
            {
                UsingWelding();
            }
        }
    }
    void UsingWelding()
    {
        audioLoopToolCooldown = 0.1f;

        weldingMachineAnimator.SetBool("Using", true);
        S_GeneralControl.instance.player.ConsumeStamina(staminaConsumedWeldingPerSecond * Time.deltaTime);
    }

    void CheckChangeWeaponInput()
    {
        // Both scroll directions are read, so a frame that reports both steps forward and then
        // back again.
        if (Mouse.current.scroll.up.value > 0)
        {
            NextTool();
        }
        if (Mouse.current.scroll.down.value > 0)
        {
            PreviousTool();
        }
        if (Keyboard.current.digit1Key.wasPressedThisFrame)
        {
            currentWeaponToolIndex = 0;
            NotifyToolChanged();
        }
        if (Keyboard.current.digit2Key.wasPressedThisFrame)
        {
            currentWeaponToolIndex = 1;
            NotifyToolChanged();
        }
        if (Keyboard.current.digit3Key.wasPressedThisFrame)
        {
            currentWeaponToolIndex = 2;
            NotifyToolChanged();
        }
    }

    void NotifyToolChanged()
    {
        foreach (GameObject obj in animatorObjects)
        {
            obj.SetActive(false);
        }

        animatorObjects[currentWeaponToolIndex].SetActive(true);
        myAudioSourceUI.PlayOneShot(clip_ChangeTool);

        if (OnToolHasChanged != null)
        {
            OnToolHasChanged(currentWeaponToolIndex);
        }
    }

    void NextTool()
    {
        currentWeaponToolIndex++;
        // Wraps the index: 2 steps to 0, and PreviousTool takes 0 to 2.
        if (currentWeaponToolIndex >= 3)
        {
            currentWeaponToolIndex = 0;
        }

        NotifyToolChanged();
    }
    void PreviousTool()
    {
        currentWeaponToolIndex--;
        if (currentWeaponToolIndex < 0)
        {
            currentWeaponToolIndex = 2;
        }
        NotifyToolChanged();
    }

    IEnumerator Coroutine_Attack()
    {
        Attack();
        yield return new WaitForSeconds(0.1f);
        DetermineHits();
    }

    void Attack()
    {
        attackCooldown = 0.5f; //the actual cooldown
        S_GeneralControl.instance.player.ConsumeStamina(staminaConsumedPerAttack); 
        weaponAnimator.Play("WeaponAttack");
        myAudioSourceSFX.PlayOneShot(attackSound);
    }

    void DetermineHits()
    {
        Vector3 startPosition = S_GeneralControl.instance.s_firstPersonController.playerCamera.position;
        Vector3 forwardDirection = S_GeneralControl.instance.s_firstPersonController.playerCamera.forward;

        // The capsule runs from the camera along its forward for attackDistance. The camera pose
        // is read when hits are resolved, not when the swing began.
        Collider[] affectedColliders = Physics.OverlapCapsule(startPosition, startPosition + attackDistance * forwardDirection, attackRadius, affectAttackLayermask);
        foreach (Collider col in affectedColliders)
        {
            // A collider carrying both components is damaged as both. A target with several
            // colliders in the mask is hit once per collider.
            M_Voidmite voidmite = col.gameObject.GetComponent<M_Voidmite>();
            S_PlayerShipWeakPoint shipWeakPoint = col.gameObject.GetComponent<S_PlayerShipWeakPoint>();

            if (voidmite != null)
            {
                voidmite.TakeDamage(damagePerWeapon, forwardDirection);
                S_GeneralControl.instance.sfx.PlayerHitsVoidmiteInPosition(voidmite.transform.position);
            }
            if (shipWeakPoint != null)
            {
                shipWeakPoint.DealDamage(damagePerWeapon);
                S_GeneralControl.instance.sfx.PlayerHitsMetalInPosition(shipWeakPoint.transform.position);
            }
            
        }
    }

}
