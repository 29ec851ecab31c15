/*
 * Each frame, shows the ship systems panel while the control mode is Ship; in any other mode it
 * shows the player resources panel instead.
 */
using UnityEngine;

public class S_UI_PlayerShipDisplayer : MonoBehaviour
{
    public GameObject playerResources;
    public GameObject shipSystems;

    void Start()
    {

    }

    void Update()
    {
        if (S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            playerResources.SetActive(false);
            shipSystems.SetActive(true);
        }
        else
        {
            playerResources.SetActive(true);
            shipSystems.SetActive(false);
        }
    }
}
