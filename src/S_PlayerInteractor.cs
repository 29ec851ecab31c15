/*
 * Each frame, casts a thin sphere from the first-person camera and reacts to what it hits. It
 * shows a prompt and highlights the target, and on F or a held left mouse button it collects
 * debris, mines rocks, fills or drinks from deposits, repairs ship weak points, uses the captain's
 * chair, or passes hover and press to IInteractable objects. The prompt text and both bars are
 * cleared at the start of Update and set again by whichever branch runs, and LateUpdate hides the
 * prompt when nothing wrote to it. Mining progress is one shared timer that grows while the drill
 * is held on a rock and drains otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class S_PlayerInteractor : MonoBehaviour
{
    public Transform myCamera; 

    public Ray cameraRay;
    public RaycastHit hit;

    public float interactionDistance = 1.5f;
    public float mineInteractionDistance = 2f;
    public float losingProgressMineTime = .25f;

    public TMP_Text interactorDialog;

    /// <summary>
    /// Prompt texts set in the inspector. Each branch below writes one of them to interactorDialog.
    /// </summary>
    public string lookingAt_Interactable;
    public string lookingAt_CollectableDebris;
    public string lookingAt_MineableResource;
    public string lookingAt_MineableResourceButDontHaveTheDrill;
    public string lookingAt_OilDeposit;
    public string lookingAt_OilDepositButDontHaveOil;
    public string lookingAt_OilDepositDrink;
    public string lookingAt_OilDepositOilIsntReady;
    public string lookingAt_EnergyDeposit;
    public string lookingAt_EnergyDepositButDontHaveEnergy;
    public string lookingAt_CaptainsChair;
    public string lookingAt_RepairTarget_ThisModuloIsInPerfectState;
    public string lookingAt_RepairTarget_DontHaveDebrisToRepair;
    public string lookingAt_RepairTarget_DetectorPressMouseToRepair;
    public string lookingAt_RepairTarget_DontHaveWeildingMachine;

    /// <summary>
    /// The rock that the current progress belongs to. Pointing the drill at a different rock
    /// restarts progress.
    /// </summary>
    public M_MineableResource currentResourceBeingMined;

    public Vector3 screenCenter = new Vector3(.5f, .5f, 0);

    public LayerMask interactionLayers;

    public S_UI_Bar mininingBar;
    public S_UI_Bar repairingBar;

    /// <summary>
    /// Seconds of drilling so far, the drill time of the rock last drilled, and their ratio, which
    /// the mining bar shows.
    /// </summary>
    private float currentMiningTime;
    private float pointedResourceMiningTime;
    private float minePercentage;
    private void Awake()
    {
    }
    private void Start()
    {
        myCamera = S_GeneralControl.instance.s_firstPersonController.playerCamera;
    }
    private void Update()
    {
        // Clearing and hiding first means that when updates stop or the player is flying the ship,
        // no stale prompt or bar stays on screen.
        interactorDialog.text = "";
        cameraRay.origin = myCamera.transform.position;
        cameraRay.direction = myCamera.transform.forward;

        this.mininingBar.gameObject.SetActive(false);
        this.repairingBar.gameObject.SetActive(false);

        if (S_GeneralControl.instance.ShouldStopUpdates() == true)
        {
            return;
        }

        if(S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            return;
        }

        // The 0.1 radius makes thin targets easier to hit than a plain ray would. Only objects on
        // interactionLayers within interactionDistance count.
        if (Physics.SphereCast(cameraRay, .1f, out hit, interactionDistance, interactionLayers))
        {
            Debug.DrawLine(cameraRay.origin, hit.point);

            // Components are looked up on the hit collider's own object only. The checks below run
            // in this order, so an object with several of these components is handled as the first
            // one found, with IInteractable first.
            var interactable = hit.collider.transform.GetComponent<IInteractable>();
            var mineable = hit.collider.transform.GetComponent<M_SpaceDebris>();
            var mineableResource = hit.collider.transform.GetComponent<M_MineableResource>();
            var depositResource = hit.collider.transform.GetComponent<S_Interactables_ResourceDeposit>();
            var repair = hit.collider.transform.GetComponent<S_PlayerShipWeakPoint>();
            var captainsChair = hit.collider.transform.GetComponent<S_Controllers_CaptainChair>();

            // OTHER OBJECTS
            if (interactable != null)
            {
                InteractableDetected(interactable);
                return;
            }
            // SPACE DEBRIS
            else if (mineable != null)
            {
                mineable.Highlight();
                interactorDialog.text = lookingAt_CollectableDebris;
                // F acts only on the frame it is pressed, so one press collects one piece of
                // debris.
                if (FPressed() == true)
                {
                    Destroy(mineable.gameObject);
                    S_GeneralControl.instance.player.ObjectCollected(S_Player.CollectedObjectType.SpaceDebris);
                    S_GeneralControl.instance.sfx.SFX_DebrisCollected();
                }
                return;
            }
            // MINEABLE ROCKS
            else if (mineableResource != null)
            {
                MiningRoutine(mineableResource);
                return;
            }
            // RESOURCE DEPOSITS
            else if (depositResource != null)
            {
                ResourceDepositLogic(depositResource);
                return;
            }
            // REPAIR POINTS
            else if (repair != null)
            {
                WeakPointLogic(repair);
                return;
            }
            // CHAIR
            else if(captainsChair != null)
            {
                CaptainsChairLogic(captainsChair);
                return;
            }
            // RESETTING
            else
            {
                // Looking at anything else lets mining progress drain at losingProgressMineTime
                // seconds per second. For example, at 0.25, two seconds of drilling take eight
                // seconds to lose.
                currentMiningTime -= losingProgressMineTime * Time.deltaTime;
                if (currentMiningTime < 0)
                {
                    currentMiningTime = 0;
                }
                minePercentage = currentMiningTime / pointedResourceMiningTime;
            }
        }
        else
        {
            // Rocks get a second, longer cast, so they can be drilled from mineInteractionDistance
            // while every other target needs interactionDistance.
            if (Physics.SphereCast(cameraRay, .1f, out hit, mineInteractionDistance, interactionLayers))
            {
                var mineableResource = hit.collider.transform.GetComponent<M_MineableResource>();
                if (mineableResource != null)
                {
                    MiningRoutine(mineableResource);
                    return;
                }
                else
                {
                    currentMiningTime -= losingProgressMineTime * Time.deltaTime;
                    if (currentMiningTime < 0)
                    {
                        currentMiningTime = 0;
                    }
                    minePercentage = currentMiningTime / pointedResourceMiningTime;
                }
            }
            else
            {
                currentMiningTime -= losingProgressMineTime * Time.deltaTime;
                if (currentMiningTime < 0)
                {
                    currentMiningTime = 0;
                }
                minePercentage = currentMiningTime / pointedResourceMiningTime;
            }
        }
    }
    private void CaptainsChairLogic(S_Controllers_CaptainChair captainsChair)
    {
        captainsChair.Highlight();
        interactorDialog.text = lookingAt_CaptainsChair;
        if (FPressed() == true)
        {
            captainsChair.Interact();
        }
    }
    private void LateUpdate()
    {
        interactorDialog.gameObject.SetActive(interactorDialog.text != "");
    }
    private void WeakPointLogic(S_PlayerShipWeakPoint weakPoint)
    {
        weakPoint.Highlight();
        // A weak point at full status only shows a message and is not repaired further.
        if (weakPoint.GetStatus() == 100)
        {
            interactorDialog.text = lookingAt_RepairTarget_ThisModuloIsInPerfectState;
        }
        else if(S_GeneralControl.instance.player.remainingDebrisToUse > 0 || S_GeneralControl.instance.player.spaceDebrisUnits > 0)
        {
            // Repair needs debris either still loaded for use or in stock. Tool index 2 is the
            // repair tool here, just as index 1 is the drill in MiningRoutine.
            if (S_GeneralControl.instance.player.weaponSystem.currentWeaponToolIndex == 2)
            {
                if(AttackIsPressed() == true)
                {
                    if (S_GeneralControl.instance.player.CanRepair() == true)
                    {
                        // This runs on every frame the button is held and CanRepair returns true.
                        // Each time, it asks the subsystem matching the weak point's type to
                        // repair by 20.
                        S_GeneralControl.instance.player.Repairing();

                        if (weakPoint.myWeakPointType == S_PlayerShipWeakPoint.WeakPointType.Detector)
                        {
                            S_PlayerShip.instance.detector.Repair(20);
                        }
                        if (weakPoint.myWeakPointType == S_PlayerShipWeakPoint.WeakPointType.Thruster)
                        {
                            S_PlayerShip.instance.thrusters.Repair(20);
                        }
                        if (weakPoint.myWeakPointType == S_PlayerShipWeakPoint.WeakPointType.Generator)
                        {
                            S_PlayerShip.instance.electricGenerator.Repair(20);
                        }

                        if (minePercentage >= 1)
                        {
                            currentMiningTime = 0;
                            minePercentage = 0;
                        }
                        mininingBar.gameObject.SetActive(true);
                        mininingBar.SetValue(minePercentage);
                    }

                }
                else
                {
                    interactorDialog.text = lookingAt_RepairTarget_DetectorPressMouseToRepair;
                }
            }
            else
            {
                interactorDialog.text = lookingAt_RepairTarget_DontHaveWeildingMachine;
            }
        }
        else
        {
            interactorDialog.text = lookingAt_RepairTarget_DontHaveDebrisToRepair;
        }

        // The repair bar shows the weak point's status on a 0 to 1 scale, with 100 as full.
        this.repairingBar.gameObject.SetActive(true);
        this.repairingBar.SetValue(weakPoint.GetStatus()/100);
    }
    private void ResourceDepositLogic(S_Interactables_ResourceDeposit deposit)
    {
        switch (deposit.myType)
        {
            case S_Interactables_ResourceDeposit.ResourceType.Oil:
                // Oil carried by the player goes into the ship's oil station. Drinking, in the
                // next case, needs oil that the station has ready.
                if (S_GeneralControl.instance.player.oilUnits > 0)
                {
                    interactorDialog.text = lookingAt_OilDeposit;
                    if (FPressed() == true)
                    {
                        S_PlayerShip.instance.oilStation.AddOil();
                    }
                }
                else
                {
                    interactorDialog.text = lookingAt_OilDepositButDontHaveOil;
                }
                break;
            case S_Interactables_ResourceDeposit.ResourceType.OilDrinking:
                if (S_PlayerShip.instance.oilStation.oilToConsume > 0)
                {
                    interactorDialog.text = lookingAt_OilDepositDrink;
                    if (FPressed() == true)
                    {
                        S_PlayerShip.instance.oilStation.DrinkOil();
                    }
                }
                else
                {
                    interactorDialog.text = lookingAt_OilDepositOilIsntReady;
                }
                break;
            case S_Interactables_ResourceDeposit.ResourceType.Energy:
                if (S_GeneralControl.instance.player.energyUnits > 0)
                {
                    interactorDialog.text = lookingAt_EnergyDeposit;
                    if (FPressed() == true)
                    {
                        // Each F press spends one energy unit for 10 generator health, but only
                        // while health is under 100, and the result is clamped at 100. For
                        // example, at 95 the unit is spent and health ends at 100, not 105.
                        if (S_PlayerShip.instance.electricGenerator.systemHealth < 100)
                        {
                            S_GeneralControl.instance.player.energyUnits -= 1;
                            S_PlayerShip.instance.electricGenerator.systemHealth += 10;
                            if (S_PlayerShip.instance.electricGenerator.systemHealth > 100)
                            {
                                S_PlayerShip.instance.electricGenerator.systemHealth = 100;
                            }
                        }
                    }
                }
                else
                {
                    interactorDialog.text = lookingAt_EnergyDepositButDontHaveEnergy;
                }
                break;
        }
    }
    private void MiningRoutine(M_MineableResource resource)
    {
        resource.Highlight();

        // Only tool index 1, the drill, mines. With another tool, progress drains and the prompt
        // says the drill is missing.
        if (S_GeneralControl.instance.player.weaponSystem.currentWeaponToolIndex == 1)
        {
            if (AttackIsPressed() == true)
            {
                if(S_GeneralControl.instance.player.CanDrill() == true)
                {
                    // Time is added before the target check, so on the frame the player switches
                    // rocks, that frame's time is dropped along with the old progress.
                    currentMiningTime += Time.deltaTime;
                    if (currentResourceBeingMined != null && currentResourceBeingMined != resource)
                    {
                        currentMiningTime = 0;
                    }
                    currentResourceBeingMined = resource;

                    // Drill times in seconds are 4 for oil and energy rocks and 7 for voidolite.
                    // For example, an oil rock needs about 4 s of held drilling, about 240 frames
                    // at 60 fps.
                    switch (resource.myType)
                    {
                        case M_MineableResource.MineableType.Oil:
                            pointedResourceMiningTime = 4;
                            break;
                        case M_MineableResource.MineableType.Energy:
                            pointedResourceMiningTime = 4;
                            break;
                        case M_MineableResource.MineableType.Voidolite:
                            pointedResourceMiningTime = 7;
                            break;
                    }

                    minePercentage = currentMiningTime / pointedResourceMiningTime;
                    // Progress resets to zero before Mine is called, so the next rock starts from
                    // nothing.
                    if (minePercentage >= 1)
                    {
                        currentMiningTime = 0;
                        minePercentage = 0;

                        S_GeneralControl.instance.sfx.AsteroidDestroyedInPosition(resource.transform.position);
                        resource.Mine();
                    }
                    mininingBar.gameObject.SetActive(true);
                    mininingBar.SetValue(minePercentage);
                }
            }
            else
            {
                // Letting go of the button drains progress instead of clearing it, so a short
                // release loses little.
                currentMiningTime -= losingProgressMineTime * Time.deltaTime;
                if (currentMiningTime < 0)
                {
                    currentMiningTime = 0;
                }
                minePercentage = currentMiningTime / pointedResourceMiningTime;
                interactorDialog.text = lookingAt_MineableResource;
                return;
            }
        }
        else
        {
            currentMiningTime -= losingProgressMineTime * Time.deltaTime;
            if (currentMiningTime < 0)
            {
                currentMiningTime = 0;
            }
            minePercentage = currentMiningTime / pointedResourceMiningTime;
            interactorDialog.text = lookingAt_MineableResourceButDontHaveTheDrill;
        }
    }
    private bool AttackIsPressed()
    {
        // isPressed is true on every frame the button is held, which is what the mining and repair
        // timers rely on. The F checks, by contrast, fire on one frame only.
        return Mouse.current.leftButton.isPressed;
    }
    private bool FPressed()
    {
        return Keyboard.current.fKey.wasPressedThisFrame;
    }
    private void InteractableDetected(IInteractable interactable)
    {
        // The prompt appears only when the target allows interaction, but hover and press are
        // still passed on, so the target decides what a press does. A locked lever, for example,
        // ignores it.
        if (interactable.CanInteract() == true)
        {
            interactorDialog.text = lookingAt_Interactable;
        }

        interactable.OnHover();
        if (Keyboard.current.fKey.wasPressedThisFrame)
        {
            interactable.OnPress();
        }
    }
}
