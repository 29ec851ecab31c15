/*
 * Holds one static reference to the ship's module components and copies the ship controller's
 * position and rotation onto this object after each frame's updates. On Awake it builds the enemy
 * target list from the first three weak-point transforms and sets the starting module states. It
 * also limits the "Ship is under attack" notification, which the modules call on every non-fatal
 * hit, to one showing per five-second window.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvoDex.Astervoid;

public class S_PlayerShip : MonoBehaviour
{

    public static S_PlayerShip instance;

    public S_PlayerShip_Modules_ElectricGenerator electricGenerator;
    public S_PlayerShip_Modules_Detector detector;
    public S_PlayerShip_Modules_VoidChamber voidChamber;
    public S_PlayerShip_Modules_OilStation oilStation;
    public S_PlayerShip_Modules_RechargeStation rechargeStation;
    public S_PlayerShip_Modules_Thrusters thrusters;
    public S_PlayerShip_Modules_Mainframe mainframe;
    public List<Transform> weakPointTargets;
    public List<IEnemyTarget> enemyTargets;
    public IEnemyTarget playerEnemyTarget;
    float counterShipUnderAttackMessageCooldown;
    void Awake()
    {
        instance = this;
        // S_GeneralControl.instance must already be set when this Awake runs, since it is read
        // here without a null check.
        playerEnemyTarget = S_GeneralControl.instance.s_FirstPersonControllerInSpace;
        enemyTargets = new List<IEnemyTarget>();
        // weakPointTargets needs at least three entries, each with an IEnemyTarget component;
        // entries past index 2 are not added to the list.
        enemyTargets.Add(weakPointTargets[0].GetComponent<IEnemyTarget>());
        enemyTargets.Add(weakPointTargets[1].GetComponent<IEnemyTarget>());
        enemyTargets.Add(weakPointTargets[2].GetComponent<IEnemyTarget>());
        // Starting state: the generator is on at half health, while the detector and thrusters are
        // off at zero health, so they count as broken until repaired.
        NewGameState();
    }
    bool shipUnderAttackMessageEnabled = true;
    /// <summary>
    /// Counts the message cooldown down each frame, and once it reaches zero or below the message
    /// may show again.
    /// </summary>
    private void Update()
    {
        if(counterShipUnderAttackMessageCooldown > 0)
        {
            counterShipUnderAttackMessageCooldown -= Time.deltaTime;
        }
        else
        {
            shipUnderAttackMessageEnabled = true;
        }
    }

    public void NewGameState()
    {
        electricGenerator.moduleEnabled = true;
        electricGenerator.systemHealth = 50;
        detector.moduleEnabled = false;
        detector.systemHealth = 0;
        thrusters.moduleEnabled = false;
        thrusters.systemHealth = 0;
    }
    

    void LateUpdate()
    {
        // Done in LateUpdate so the copy is taken after the Update calls of this frame have moved
        // the ship.
        transform.position = S_GeneralControl.instance.s_ShipController.playerShip.transform.position;
        transform.rotation = S_GeneralControl.instance.s_ShipController.playerShip.transform.rotation;
    }

    public bool HasElectricity()
    {
        return electricGenerator.HasElectricity();
    }

    public void ShipUnderAttack()
    {
        if (shipUnderAttackMessageEnabled)
        {
            shipUnderAttackMessageEnabled = false;
            // Example: a hit at time 0 shows the message, and a hit at time 3 is silent. Once the
            // timer is used up, around time 5, the next hit shows it again.
            counterShipUnderAttackMessageCooldown = 5;
            S_Notifications.instance.ShowSimpleNotification("Ship is under attack");
        }        
    }
}
