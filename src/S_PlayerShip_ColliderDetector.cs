/*
 * Reports the player as inside one area of the ship. OnTriggerStay keeps refreshing a 0.2-second
 * cooldown, and each frame that it is positive, Update reports this area's type to
 * S_GeneralControl. After contact ends, the area stays "inside" for up to 0.2 seconds.
 */
using UnityEngine;

public class S_PlayerShip_ColliderDetector : MonoBehaviour
{
    public ColliderType myType;

    public enum ColliderType
    {
        InsideShip,
        VoidChamber,
        Cockpit
    }

    public float cooldown;
    public bool insideCollider;
    public MeshCollider myCollider;
    void Start()
    {
        gameObject.layer = LayerMask.NameToLayer("CollideWithPlayer");
        myCollider = GetComponent<MeshCollider>();
        myCollider.isTrigger = true;
    }
    void Update()
    {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
            insideCollider = true;
            S_GeneralControl.instance.ColliderPlayerDetector(myType);
        }
        else
        {
            insideCollider = false;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        // Any collider staying in the trigger refreshes the cooldown; no tag is checked.
        cooldown = 0.2f;
    }
}
