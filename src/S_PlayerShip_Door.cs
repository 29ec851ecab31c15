/*
 * Slides two door halves apart along local X and back again, using a coroutine. SetDoorState stops
 * any running move and starts a new one from the halves' current positions, and ForceDoorState
 * does the same without sound. When the Player-tagged object leaves the trigger, a close is
 * scheduled after closeDelay. Entering the trigger does nothing, so the door only opens through
 * these two methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_PlayerShip_Door : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float openDistance = 2f; // Units to move the doors apart
    [SerializeField] private float openSpeed = 2f; // Speed of the movement
    [SerializeField] private float closeDelay = 3f; // Time before closing after leaving

    [Header("Door Parts")]
    [SerializeField] private Transform leftDoorPart; // Left part of the sliding door
    [SerializeField] private Transform rightDoorPart; // Right part of the sliding door
    [Header("Optional")]
    [SerializeField] private AudioSource doorSound; // Optional door sound

    private Vector3 leftDoorClosed;
    private Vector3 rightDoorClosed;

    private bool isOpen = false;
    private Coroutine doorCoroutine;
    public bool skipSoundForFollowingStateChange;
    void Start()
    {
        if (leftDoorPart != null)
        {
            // The closed positions are captured once at Start. The door must be closed then,
            // because the open targets are offsets from these positions.
            leftDoorClosed = leftDoorPart.localPosition;
        }
        if (rightDoorPart != null)
        {
            rightDoorClosed = rightDoorPart.localPosition;
        }
    }
    private void OnDestroy()
    {
    }
    public void ForceDoorState(bool state)
    {
        if(isOpen != state)
        {
            // This flag is used up by the next MoveDoorParts that starts, which makes that one
            // move silent.
            skipSoundForFollowingStateChange = true;
            SetDoorState(state);
        }
    }
    public void SetDoorState(bool state)
    {
        // Requests for the current state are ignored, so an animation that is already under way is
        // not restarted.
        if (state != isOpen)
        {
            isOpen = state;
            if (doorCoroutine != null)
            {
                StopCoroutine(doorCoroutine);
            }
            doorCoroutine = StartCoroutine(MoveDoorParts(isOpen));
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (isOpen)
            {
                // Each exit starts its own delay coroutine, which is not stored anywhere. The
                // isOpen check at the end makes any extra ones do nothing once the door is shut.
                StartCoroutine(CloseDoorAfterDelay());
            }
        }
    }

    IEnumerator CloseDoorAfterDelay()
    {
        yield return new WaitForSeconds(closeDelay);
        if (isOpen)
        {
            // Closed as a request is, so a move already running is stopped first.
            SetDoorState(false);
        }
    }

    IEnumerator MoveDoorParts(bool opening)
    {
        float elapsedTime = 0f;
        // Example: openSpeed 2 gives a move time of 0.5 seconds. The full duration is used even
        // when a move starts part-way.
        float duration = 1f / (openSpeed);

        // Target positions
        Vector3 leftTarget = leftDoorClosed + (opening ? Vector3.left * openDistance : Vector3.zero);
        // The offsets are in the parent's local space. With openDistance 2, the left half ends 2
        // units toward -X and the right half 2 units toward +X.
        Vector3 rightTarget = rightDoorClosed + (opening ? Vector3.right * openDistance : Vector3.zero);
        // Start positions
        Vector3 leftStart = leftDoorPart.localPosition;
        // Starting from the current positions lets an interrupted move carry on from where the
        // halves stopped.
        Vector3 rightStart = rightDoorPart.localPosition;

        // Play sound if assigned
        if (!skipSoundForFollowingStateChange)
        {
            if (doorSound != null)
            {
                doorSound.Play();
            }
        }
        else
        {
            // Clearing the flag here means only this one move is silent.
            skipSoundForFollowingStateChange = false;
        }

        // Move door parts
        while (elapsedTime < duration)
        {
            float t = elapsedTime / duration;
            float smoothT = Mathf.SmoothStep(0f, 1f, t); // Smooth transition

            if (leftDoorPart != null)
                leftDoorPart.localPosition = Vector3.Lerp(leftStart, leftTarget, smoothT);
            if (rightDoorPart != null)
                rightDoorPart.localPosition = Vector3.Lerp(rightStart, rightTarget, smoothT);

            // Time is added after the positions are set, so the last frame of the loop can stop
            // short of the target. The assignments after the loop snap the halves into place.
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Ensure final position is set
        if (leftDoorPart != null)
            leftDoorPart.localPosition = leftTarget;
        if (rightDoorPart != null)
            rightDoorPart.localPosition = rightTarget;
    }
}
