/*
 * Lights the one tool image that matches the selected weapon index. It subscribes to the static
 * tool-change event in Start, unsubscribes in OnDestroy, and disables all images before enabling
 * the one for that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class S_Player_UI_WeaponSystem : MonoBehaviour
{
    public Image[] selectionImageOfTools;

    void Start()
    {
        S_Player_WeaponSystem.OnToolHasChanged += ToolHasChanged;
        // Called once directly so the HUD is right before the first change event.
        ToolHasChanged(S_GeneralControl.instance.player.weaponSystem.currentWeaponToolIndex);
    }

    private void OnDestroy()
    {
        S_Player_WeaponSystem.OnToolHasChanged -= ToolHasChanged;
    }

    private void ToolHasChanged(int currentTool)
    {
        foreach (Image image in selectionImageOfTools)
        {
            image.enabled = false;
        }
        // The index must be within the array, or this throws.
        selectionImageOfTools[currentTool].enabled = true;
    }
}
