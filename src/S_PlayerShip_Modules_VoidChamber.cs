/*
 * Runs an airlock with two doors and two levers. The ship-side lever opens and closes the inner
 * door while the chamber is Closed or OpenToTheShip. The chamber lever starts a timed
 * decompress-and-exit or compress-and-enter cycle, and that cycle switches the player's controller
 * through S_GeneralControl partway through. currentState jumps to its new value as soon as a cycle
 * starts, while doors and levers follow after delays.
 */
using System.Collections;
using UnityEngine;


public class S_PlayerShip_Modules_VoidChamber : MonoBehaviour
{
    
    #region CLASSES & ENUMERATORS
    public enum ChamberState { Closed, OpenToTheShip, Decompressing, OpenToTheOutside, Compressing}
   
    #endregion

    [Header("References")] public ChamberState currentState;
    public S_Interactables_BasicLever leverInsideTheShip;
    public S_Interactables_BasicLever leverInsideTheChamber; 
    public S_PlayerShip_Door doorInside, doorOutside;

    public AudioClip audioClip_Alarm, audioClip_Decompressing;
    public AudioSource myAudioSource;

    /// <summary>
    /// Kept so that a new ship-lever toggle stops any door sequence already running before starting
    /// its own.
    /// </summary>
    private Coroutine insideDoorCoroutine;
    
    
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so lever events reach the chamber only while
        // it exists.
        leverInsideTheShip.OnLeverStateChanged += LeverInsideShipChangedState;
        leverInsideTheChamber.OnLeverStateChanged += LeverInsideChamberChangedState;
    }
    

    public void PlayerRespawn()
    {
        // A cycle still running would reopen doors and hand over control later, so it is stopped
        // and the levers it locked are freed.
        StopAllCoroutines();
        leverInsideTheShip.UnlockLever();
        leverInsideTheChamber.UnlockLever();
        SetChamberState(ChamberState.Closed);
    }

    

    private void OnDestroy()
    {
        leverInsideTheShip.OnLeverStateChanged -= LeverInsideShipChangedState;
        leverInsideTheChamber.OnLeverStateChanged -= LeverInsideChamberChangedState;
    }


    /// <summary>
    /// Closed forces both doors shut at once and resets both levers without raising their events,
    /// so the handlers below do not fire again. OpenToTheOutside uses the animated door calls
    /// instead. Any other state only updates currentState.
    /// </summary>
    public void SetChamberState(ChamberState state)
    {
        currentState = state;
        
        switch (currentState)
        {
            case ChamberState.Closed:
                doorInside.ForceDoorState(false);
                doorOutside.ForceDoorState(false);
                leverInsideTheShip.SetLeverStateNoNotify(false);
                leverInsideTheChamber.SetLeverStateNoNotify(false);
                break;
            case ChamberState.OpenToTheOutside:
                doorInside.SetDoorState(false);
                doorOutside.SetDoorState(true);
                leverInsideTheChamber.SetLeverStateNoNotify(false);
                break;
        }
    }
    
    /// <summary>
    /// The lever's new value is ignored; only currentState decides what happens. In
    /// OpenToTheOutside, the ship lever does nothing.
    /// </summary>
    public void LeverInsideShipChangedState(bool newState)
    {
        if (currentState == ChamberState.Closed)
        {
            if(insideDoorCoroutine != null) StopCoroutine(insideDoorCoroutine);
            insideDoorCoroutine = StartCoroutine(Coroutine_InsideDoorChangeState(true));
            currentState = ChamberState.OpenToTheShip;
        }
        else if (currentState == ChamberState.OpenToTheShip)
        {
            if(insideDoorCoroutine != null) StopCoroutine(insideDoorCoroutine);
            insideDoorCoroutine = StartCoroutine(Coroutine_InsideDoorChangeState(false));
            currentState = ChamberState.Closed;
        }
    }

    public void LeverInsideChamberChangedState(bool newState)
    {
        if (currentState == ChamberState.OpenToTheShip)
        {
            // These coroutines are not stored; only a respawn stops them. The chamber lever stays
            // locked for the whole 5 s cycle, which is what keeps a second one from starting.
            StartCoroutine(Coroutine_DecompressingAndOpenShipToExterior());
            currentState = ChamberState.OpenToTheOutside;
        }
        else if (currentState == ChamberState.OpenToTheOutside)
        {
            StartCoroutine(Coroutine_CompressingAndCloseShipToGoInside());
            currentState = ChamberState.OpenToTheShip;
        }
    }

    #region COOOOOOROUTINES

    /// <summary>
    /// The ship lever stays locked for 0.9 s: the door moves at 0.4 s and the lever unlocks 0.5 s
    /// later.
    /// </summary>
    private IEnumerator Coroutine_InsideDoorChangeState(bool open)
    {
        leverInsideTheShip.LockLever();

        yield return new WaitForSeconds(0.4f);
        
        doorInside.SetDoorState(open);
        
        yield return new WaitForSeconds(0.5f);
        
        leverInsideTheShip.UnlockLever();
    }
    
    /// <summary>
    /// Timeline: at 0 s the inner door closes and the alarm plays; at 2 s the decompress sound
    /// plays; at 2.5 s the player switches to the outside controller; at 4 s the outer door opens;
    /// at 5 s the chamber lever resets and unlocks.
    /// </summary>
    private IEnumerator Coroutine_DecompressingAndOpenShipToExterior()
    {
        leverInsideTheChamber.LockLever();
        doorInside.SetDoorState(false);
        
        myAudioSource.PlayOneShot(audioClip_Alarm);
        yield return new WaitForSeconds(2);
        myAudioSource.PlayOneShot(audioClip_Decompressing);
        yield return new WaitForSeconds(0.5f);
        
        S_GeneralControl.instance.ChangeController_PlayerInsideToPlayerOutside();
        yield return new WaitForSeconds(1.5f);
        
        doorOutside.SetDoorState(true);
        yield return new WaitForSeconds(1);
        leverInsideTheChamber.SetLeverStateNoNotify(false);
        leverInsideTheChamber.UnlockLever();
    }
    
    
    /// <summary>
    /// Mirrors the exit cycle with the doors swapped. It also sets the ship lever to on so it
    /// matches the inner door, which is now open.
    /// </summary>
    private IEnumerator Coroutine_CompressingAndCloseShipToGoInside()
    {
        leverInsideTheChamber.LockLever();
        doorOutside.SetDoorState(false);
        
        myAudioSource.PlayOneShot(audioClip_Alarm);
        yield return new WaitForSeconds(2);
        myAudioSource.PlayOneShot(audioClip_Decompressing);
        yield return new WaitForSeconds(0.5f);
        
        S_GeneralControl.instance.ChangeController_PlayerOutsideToPlayerInside();
        yield return new WaitForSeconds(1.5f);
        
        doorInside.SetDoorState(true);
        // Set without notifying, so the ship-lever handler does not run and start a door sequence.
        leverInsideTheShip.SetLeverStateNoNotify(true);
        yield return new WaitForSeconds(1);
        leverInsideTheChamber.SetLeverStateNoNotify(false);
        leverInsideTheChamber.UnlockLever();
    }
    
    #endregion
}
