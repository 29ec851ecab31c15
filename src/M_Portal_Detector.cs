using UnityEngine;

public class M_Portal_Detector: MonoBehaviour
{
    public M_Portal portal;

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    /// <summary>
    /// Fires every physics step while the ship is inside, repeatedly flagging the exit.
    /// </summary>
    public void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player Ship")
        {
            portal.ShipDetectedOnPortal();
        }
    }
}
