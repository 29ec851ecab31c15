/*
 * A lever that the player toggles through the IInteractable calls made by the interactor. Hovering
 * refreshes a short highlight timer, and pressing flips the on/off state unless the lever is
 * locked. Each state change swings the lever 180 degrees over several frames and then snaps it to
 * a stored pose. Start records the on pose from the scene and turns levers that start off to build
 * the off pose. Other code listens through OnLeverStateChanged, or sets the state directly with or
 * without notifying.
 */
using UnityEngine;
using static S_Interactables_BasicLever;

public class S_Interactables_BasicLever : MonoBehaviour, IInteractable
{
    /// <summary>
    /// Chooses which scene object to use as rotationLever when none is assigned in the inspector.
    /// </summary>
    public LeverType myLeverType;
    public enum LeverType { Generator, Detector , VoidChamber_InsideShip, VoidChamber_OutsideShip, Thruster}

    public bool leverInitialState;
    public bool leverCurrentState;

    private Material ledMaterial;

    public Transform rotationLever;

    public float maxAngle = 180.0f;
    public float angularSpeed = 120.0f;
    public Vector3 axis = Vector3.right;

    public delegate void LeverStateChanged(bool newState);
    public event LeverStateChanged OnLeverStateChanged;

    public GameObject leverHighlight;
    public Vector3 currentLocalEulers;

    public Collider myCollider;
    public bool isLocked;
    public Vector3 localOnEulers, localOffEulers;
    /// <summary>
    /// Seconds left to show the highlight. OnHover resets it to 0.1 on every frame the player looks
    /// at the lever, so the highlight disappears about 0.1 s after the player looks away.
    /// </summary>
    public float countdown;

    private void Start()
    {
        FindReferences();

        leverCurrentState = leverInitialState;

        myCollider = gameObject.GetComponent<BoxCollider>();

        // The scene pose is taken as the on pose, so the lever must be placed in its on position
        // in the scene.
        localOnEulers = rotationLever.localEulerAngles;

        // A lever that starts off is turned half a turn about its up axis, and that pose is kept
        // as the off target for Coroutine_Rotate.
        if (leverInitialState == false)
        {
            rotationLever.Rotate(Vector3.up * -180);
            localOffEulers = rotationLever.localEulerAngles;
        }
    }
    private void FindReferences()
    {
        if (rotationLever == null)
        {
            switch (myLeverType)
            {
                case LeverType.Generator:
                    rotationLever = GameObject.Find("PlayerShip_Lever_Generator").transform;
                    break;
                case LeverType.Detector:
                    rotationLever = GameObject.Find("PlayerShip_Lever_Detector").transform;
                    break;
                case LeverType.VoidChamber_InsideShip:
                    rotationLever = GameObject.Find("PlayerShip_Lever_VoidChamberInsideShip").transform;
                    break;
                case LeverType.VoidChamber_OutsideShip:
                    rotationLever = GameObject.Find("PlayerShip_Lever_VoidChamberGoOutside").transform;
                    break;
                case LeverType.Thruster:
                    rotationLever = GameObject.Find("PlayerShip_Lever_Thruster").transform;
                    break;
            }

        }
        // The highlight is the lever's first child, so the lever object needs at least one child.
        leverHighlight = rotationLever.GetChild(0).gameObject;
    }
    public void Highlight()
    {
        countdown = .1f;
    }
    private void Update()
    {
        currentLocalEulers = rotationLever.localEulerAngles;

        if(countdown >= 0)
        {
            leverHighlight.SetActive(true);

            countdown -= Time.deltaTime;
        }
        else
        {
            leverHighlight.SetActive(false);
        }
    }
    /// <summary>
    /// Skips one frame, then turns the lever by angularSpeed*deltaTime each frame until 180 degrees
    /// add up. For example, at 120 degrees per second and 60 fps that is 2 degrees a frame, about
    /// 90 frames. Both directions pass a negative angle, so Vector3.up and Vector3.down give
    /// opposite swings.
    /// </summary>
    private System.Collections.IEnumerator Coroutine_Rotate(bool rotationOn)
    {
        yield return null;

        float rotatedAngle = 0;

        if (rotationOn)
        {
            axis = Vector3.up;
        }
        else
        {
            axis = Vector3.down;
        }

        while (rotatedAngle < 180)
        {
            float angle = -angularSpeed * Time.deltaTime;

            rotatedAngle += Mathf.Abs(angle);
            rotationLever.Rotate(axis * angle);
            yield return null;
        }

        // The last frame usually overshoots. For example, reaching 181 degrees turns back by 1
        // degree, and the stored pose below then removes any drift that is left.
        rotationLever.Rotate(-axis * (180 - rotatedAngle));

        if (rotationOn)
        {
            rotationLever.localEulerAngles = localOnEulers;
        }
        else
        {
            rotationLever.localEulerAngles = localOffEulers;
        }
    }
    public void LockLever()
    {
        isLocked = true;
        // With this collider off, the interactor's sphere cast no longer hits the lever, so it
        // gets no hover or press while locked.
        myCollider.enabled = false;
    }
    public void UnlockLever()
    {
        isLocked = false;
        myCollider.enabled = true;
    }
    // IInteractable MEMBERS
    public void OnHover()
    {
        Highlight();
    }
    /// <summary>
    /// The lock is checked here as well, so a press cannot flip a locked lever even if the lever is
    /// still reached.
    /// </summary>
    public void OnPress()
    {
        if (isLocked == false)
        {
            ChangeLeverState();
        }
    }
    public bool CanInteract()
    {
        if (isLocked == false)
        { 
            return true;
        }
        else
        {
            return false;
        }
    }

    // CHANGING LEVER STATE
    public void SetLeverStateNoNotify(bool newState)
    {
        // A lever already in that state keeps its pose instead of swinging away and back.
        if (leverCurrentState == newState) return;
        leverCurrentState = newState;
        DefineVisuals();
    }
    /// <summary>
    /// Unlike the no-notify version, this fires the event and restarts the swing even when the
    /// state did not change.
    /// </summary>
    public void SetLeverState(bool newState)
    {
        leverCurrentState = newState;
        DefineVisuals();
        if (OnLeverStateChanged != null)
        {
            OnLeverStateChanged(leverCurrentState);
        }
    }
    /// <summary>
    /// This is the player's press path and the only one that plays the lever sound. It then flips
    /// the state and notifies listeners.
    /// </summary>
    private void ChangeLeverState()
    {
        S_GeneralControl.instance.sfx.LeverActionedInPosition(this.gameObject.transform.position);
        leverCurrentState = !leverCurrentState;
        DefineVisuals();
        if (OnLeverStateChanged != null)
        {
            OnLeverStateChanged(leverCurrentState);
        }
    }
    [SerializeField] private float rotationSpeed = 2f;  
    [SerializeField] private float maxRotation = 45f;   
    private void DefineVisuals()
    {
        if (ledMaterial != null)
        {
            if (leverCurrentState == true)
            {
                ledMaterial.color = Color.green;
                ledMaterial.SetColor("_EmissionColor", Color.green);
            }
            else
            {
                ledMaterial.color = Color.red;
                ledMaterial.SetColor("_EmissionColor", Color.red);
            }
        }
        // Stopping running coroutines cancels a swing still in progress, so the new swing starts
        // from wherever the lever is now. The stored pose set at the end then corrects the final
        // angle.
        this.StopAllCoroutines();
        this.StartCoroutine(Coroutine_Rotate(leverCurrentState));
    }
    private System.Collections.IEnumerator MoveLever(bool newState)
    {
        Quaternion startRotation = rotationLever.localRotation;
        Quaternion targetRotation = Quaternion.Euler(leverCurrentState ? maxRotation : 0, 0, 0);

        float elapsedTime = 0f;
        float duration = Vector3.Distance(startRotation.eulerAngles, targetRotation.eulerAngles) / (rotationSpeed * 100);

        while (elapsedTime < duration)
        {
            rotationLever.localRotation = Quaternion.Slerp(startRotation, targetRotation, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        rotationLever.localRotation = targetRotation;

        if(newState == true)
        {
            OnLeverActivated();
        }
        else
        {
            OnLeverDeactivated();
        }
    }
    private void OnLeverActivated()
    {
        Debug.Log("Lever activated!");
        
    }
    private void OnLeverDeactivated()
    {
        Debug.Log("Lever deactivated!");
    }
    private System.Collections.IEnumerator Coroutine_LeverAction(bool state)
    {
        yield return null;

        if (state == true)
        {
            while (rotationLever.localEulerAngles.x > -70)
            {
                currentLocalEulers = rotationLever.localEulerAngles;
                Debug.Log(rotationLever.localEulerAngles.x);
                rotationLever.Rotate(-Vector3.right * 90 * Time.deltaTime, Space.Self);
                yield return null;
            }
        }
        else
        {
            while (rotationLever.localEulerAngles.x < 0)
            {
                currentLocalEulers = rotationLever.localEulerAngles;
                Debug.Log(rotationLever.localEulerAngles.x);
                rotationLever.Rotate(Vector3.right * 90 * Time.deltaTime, Space.Self);
                yield return null;
            }
        }
    }
}
