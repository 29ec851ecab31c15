/*
 * Tags a deposit point with the resource it accepts, which the player interactor reads.
 */
using UnityEngine;

public class S_Interactables_ResourceDeposit : MonoBehaviour
{
    public ResourceType myType;

    public enum ResourceType { Oil, Energy, OilDrinking}
}
