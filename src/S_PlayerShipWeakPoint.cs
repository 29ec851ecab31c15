/*
 * Acts as an enemy target for one of three ship modules, chosen by myWeakPointType. Alive checks,
 * damage and status are passed on to the matching module on S_PlayerShip.instance, while position
 * comes from this object's own transform. Highlight turns the component on for a short countdown,
 * so that Update shows the highlight object and then switches itself off.
 */
using UnityEngine;
using ObvoDex.Astervoid;
public class S_PlayerShipWeakPoint : MonoBehaviour, IEnemyTarget
{
    public WeakPointType myWeakPointType;
    public enum WeakPointType
    {
        Detector,
        Generator,
        Thruster
    }

    public float countdown;
    public GameObject highlightObject;
    void Start()
    {
        highlightObject.SetActive(false);
        // Starts disabled, so Update only runs after Highlight enables it.
        this.enabled = false;
    }
    void Update()
    {
        // A countdown of 0.1 keeps the highlight on for about 0.1 seconds. Each Highlight call
        // restarts it, so calling it every frame keeps the highlight on.
        if(countdown >= 0)
        {
            highlightObject.SetActive(true);
            countdown -= Time.deltaTime;
        }
        else
        {
            highlightObject.SetActive(false);
            this.enabled = false;
        }
    }
    public void Highlight()
    {
        countdown = 0.1f;
        this.enabled = true;
    }

    /// <summary>
    /// Alive only means the module's health is above zero; whether the module is switched on is not
    /// checked.
    /// </summary>
    public bool IsAlive()
    {
        switch (myWeakPointType)
        {
            case WeakPointType.Detector:
                return S_PlayerShip.instance.detector.systemHealth > 0;
            case WeakPointType.Generator:
                return S_PlayerShip.instance.electricGenerator.systemHealth > 0;
            case WeakPointType.Thruster:
                return S_PlayerShip.instance.thrusters.systemHealth > 0;
            default:
                return false;
        }
    }

    /// <summary>
    /// There is no default branch, so an unmatched type takes no damage.
    /// </summary>
    public void DealDamage(float damage)
    {
        switch (myWeakPointType)
        {
            case WeakPointType.Detector:
                S_PlayerShip.instance.detector.DealDamage(damage);
                break;
            case WeakPointType.Generator:
                S_PlayerShip.instance.electricGenerator.DealDamage(damage);
                break;
            case WeakPointType.Thruster:
                S_PlayerShip.instance.thrusters.DealDamage(damage);
                break;
        }
    }

    /// <summary>
    /// Returns the module's raw health. DealDamage clamps it at 0 and Repair clamps it at 100.
    /// </summary>
    public float GetStatus()
    {
        switch (myWeakPointType)
        {
            case WeakPointType.Detector:
                return S_PlayerShip.instance.detector.systemHealth;
            case WeakPointType.Generator:
                return S_PlayerShip.instance.electricGenerator.systemHealth;
            case WeakPointType.Thruster:
                return S_PlayerShip.instance.thrusters.systemHealth;
            default:
                return 0f;
        }
    }
    public Vector3 GetPosition()
    {
        return transform.position;
    }

    public Transform GetTransform()
    {
        return transform;
    }
}
