/*
 * Contract for objects that react to hover and press, report whether interaction is allowed, and
 * can highlight themselves.
 */
using UnityEngine;

public interface IInteractable
{
    void OnHover();
    void OnPress();
    bool CanInteract();
    void Highlight();
}
