/*
 * Has no behaviour; its Start and Update are empty.
 */
using UnityEngine;

public class S_PlayerShip_Modules_Mainframe : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        
    }
}
