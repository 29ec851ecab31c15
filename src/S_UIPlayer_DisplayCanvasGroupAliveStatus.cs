/*
 * Shows or hides this object's CanvasGroup based on whether the player is alive. It subscribes to
 * the static S_Player event and applies the current state at Start. displayWhenAlive reverses
 * which state shows the group.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class S_UIPlayer_DisplayCanvasGroupAliveStatus : MonoBehaviour
{
    public bool displayWhenAlive = true;
    private CanvasGroup myCanvasGroup;
    private void Start()
    {
        if (myCanvasGroup == null)
        {
            myCanvasGroup = GetComponent<CanvasGroup>();
        }
        S_Player.OnAliveStatusChanged += AliveStatusChanged;
        // Applies the current alive state at once, so the group is right before any event arrives.
        AliveStatusChanged(S_GeneralControl.instance.player.isAlive);
    }

    private void OnDestroy()
    {
        // The event is static and outlives this object, so the handler is removed with it.
        S_Player.OnAliveStatusChanged -= AliveStatusChanged;
    }

    void AliveStatusChanged(bool newState)
    {
        if (myCanvasGroup == null)
        {
            myCanvasGroup = GetComponent<CanvasGroup>();
        }
        // Cases: alive with displayWhenAlive shows the group, alive without it hides it, dead with
        // it hides it, and dead without it shows it.
        if (newState)
        {
            if (displayWhenAlive)
            {
                DisplayCanvas();
                return;
            }
            else
            {
                HideCanvas();
                return;
            }
        }
        if (displayWhenAlive)
        {
            HideCanvas();
            return;
        }
        DisplayCanvas();
    }

    void DisplayCanvas()
    {
        myCanvasGroup.alpha = 1;
        myCanvasGroup.interactable = true;
    }

    void HideCanvas()
    {
        myCanvasGroup.alpha = 0;
        // A hidden group is fully transparent and not interactable.
        myCanvasGroup.interactable = false;
    }
}
