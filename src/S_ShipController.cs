/*
 * Flies the player ship through a Rigidbody that it adds in Awake. Update reads keyboard and mouse
 * into fields only in ship mode and while updates are allowed. FixedUpdate turns those fields into
 * forces and torques only when the ship has electricity and its thrusters are ready. Otherwise,
 * movement input brings up a warning at most once every 5 s. Middle-click moves the ship camera
 * between its inside and outside mounts, and other scripts read the speed and velocity.
 */
using UnityEngine;

public class S_ShipController : MonoBehaviour
{
    #region VARIABLES

    [Header("References")]
    [SerializeField] private Transform parentObject; // Parent object for relative forces
    [SerializeField] private bool invertYAxis;

    [Header("Movement Settings")]
    [SerializeField] private float thrustForce = 20f; // Forward thrust
    [SerializeField] private float reverseForce = 10f; // Backward thrust
    [SerializeField] private float strafeForce = 15f; // Lateral movement
    [SerializeField] private float verticalForce = 15f; // Vertical movement
    [SerializeField] private float rollForce = 5f; // Rolling the ship (Q/E keys)
    [SerializeField] private float rotationSpeed = 2f; // Mouse-controlled pitch/yaw rotation
    [SerializeField] private float dampingFactor = 0.95f; // Slows motion gradually
    [SerializeField] private float brakingForce = 5f; // Strong stop for motion

    [Header("Controls Sensitivity")]
    [SerializeField] private float mouseSensitivityX = 2f;
    [SerializeField] private float mouseSensitivityY = 2f;

    [Header("Speed Limits")]
    [SerializeField] private float maxSpeed = 50f;
    [SerializeField] private float maxRotationSpeed = 3f;

    /// <summary>
    /// Created at runtime in Awake rather than assigned in the inspector.
    /// </summary>
    private Rigidbody rb;
    private Camera playerCamera;

    // Inputs
    private float forwardInput, strafeInput, verticalInput, rollInput;
    private float mouseX, mouseY;
    private bool isBraking;

    public GameObject playerShip; 
    public GameObject playerShipModel; 
    public Transform centerOfTheShip;

    public Transform shipCameraTransform;
    public Transform shipCameraContainerInsideShip;
    public Transform shipCameraContainerOutsideShip;
    
    public bool cameraInside=true;

    /// <summary>
    /// Seconds until another no-power or no-thruster warning may be shown.
    /// </summary>
    private float cooldownNotification;
    
    #endregion

    void Awake()
    {
        // Requires a scene object with exactly this name; otherwise reading .transform throws.
        centerOfTheShip = GameObject.Find("KeyPosition_PlayerShip_Center").transform;
        rb = playerShip.AddComponent<Rigidbody>();
        playerCamera = Camera.main;
        
        shipCameraTransform.parent = shipCameraContainerInsideShip;
        shipCameraTransform.localPosition = Vector3.zero;
        shipCameraTransform.localEulerAngles = Vector3.zero;

        // Assign parent if not set
        if (parentObject == null)
        {
            parentObject = transform;
        }
        
        if (rb != null)
        {
            rb.useGravity = false;
            // AddForce uses ForceMode.Force here, so each force below is divided by this mass of
            // 30000.
            rb.linearDamping = 0.5f;
            rb.angularDamping = 0.5f;
            rb.mass = 30000f;
        }
        
        // Locks the cursor for flight as soon as the scene loads.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    /// <summary>
    /// Reparenting and zeroing the local pose snaps the camera exactly onto the mount.
    /// </summary>
    public void ChangeToCameraInside()
    {
        cameraInside = true;
        shipCameraTransform.parent = shipCameraContainerInsideShip;
        shipCameraTransform.localPosition = Vector3.zero;
        shipCameraTransform.localEulerAngles = Vector3.zero;
    }
    
    public void ChangeToCameraOutside()
    {
        cameraInside = false;
        shipCameraTransform.parent = shipCameraContainerOutsideShip;
        shipCameraTransform.localPosition = Vector3.zero;
        shipCameraTransform.localEulerAngles = Vector3.zero;
    }
    
    void Update()
    {
        if (S_GeneralControl.instance.ShouldStopUpdates())
        {
            return;
        }

        if (S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            GetPlayerInput();

            // Mouse button 2 is the middle button.
            if (Input.GetMouseButtonDown(2))
            {
                if (cameraInside)
                {
                    ChangeToCameraOutside();
                }
                else
                {
                    ChangeToCameraInside();
                }
            }
        }
    }

    /// <summary>
    /// Zeroes both velocities so the ship does not drift or spin after the player stands up.
    /// </summary>
    public void PlayerLeavesCaptainsSeat()
    {
        ChangeToCameraInside();
        rb.angularVelocity = Vector3.zero;
        rb.linearVelocity = Vector3.zero;
    }
    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts down in real
        // seconds of simulation.
        if (cooldownNotification > 0) cooldownNotification -= Time.deltaTime;

        if (S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.Ship)
        {
            
           
            // Forces come only from this branch. The inputs it uses are whatever Update last read.
            if (S_PlayerShip.instance.HasElectricity() && S_PlayerShip.instance.thrusters.ReadyForTravel())
            {
                ApplyMovementForces();
                ApplyRotation();
                ApplySpeedLimits();
                
                // Only movement keys use the thrusters; turning with the mouse alone does not call
                // UseThruster.
                if (forwardInput != 0 || strafeInput != 0 || verticalInput != 0 || rollInput != 0)
                {
                    S_PlayerShip.instance.thrusters.UseThruster(cameraInside);
                }
            }
            else
            {
                if (forwardInput != 0 || strafeInput != 0 || verticalInput != 0 || rollInput != 0)
                {
                    if (cooldownNotification <= 0)
                    {
                        // The cooldown restarts before the message is chosen, so at most one
                        // warning appears every 5 s.
                        cooldownNotification = 5;
                        // Checked in order: both missing first, then electricity, then thrusters.
                        if (!S_PlayerShip.instance.HasElectricity() && !S_PlayerShip.instance.thrusters.ReadyForTravel())
                        {
                            ObvoDex.Astervoid.S_Notifications.instance.ShowLevelUpNotification("YOU CAN'T TRAVEL WITHOUT THRUSTERS AND ELECTRICITY");
                        }
                        else if (!S_PlayerShip.instance.HasElectricity())
                        {
                            ObvoDex.Astervoid.S_Notifications.instance.ShowLevelUpNotification("YOU CAN'T TRAVEL WITHOUT ELECTRICITY");
                        }
                        else if (!S_PlayerShip.instance.thrusters.ReadyForTravel())
                        {
                            ObvoDex.Astervoid.S_Notifications.instance.ShowLevelUpNotification("YOU CAN'T TRAVEL WITHOUT THRUSTERS");
                        }
                    }
                }
            }
        }
    }
    
    

    /// <summary>
    /// Because of the else-if chains, W wins over S, Space over LeftControl, and E over Q. Strafe
    /// comes from the smoothed Horizontal axis, so it can fall between -1 and 1.
    /// </summary>
    private void GetPlayerInput()
    {
        // Forward/backward thrust (W/S)
        forwardInput = 0;
        if (Input.GetKey(KeyCode.W)) forwardInput = 1f;
        else if (Input.GetKey(KeyCode.S)) forwardInput = -1f;

        // Strafing (A/D for horizontal, Space/LeftControl for vertical)
        strafeInput = Input.GetAxis("Horizontal"); // A/D keys
        verticalInput = 0;
        if (Input.GetKey(KeyCode.Space)) verticalInput = 1f; // Move up
        else if (Input.GetKey(KeyCode.LeftControl)) verticalInput = -1f; // Move down

        // Rolling (Q/E)
        rollInput = 0;
        if (Input.GetKey(KeyCode.E)) rollInput = -1f; // Roll left
        else if (Input.GetKey(KeyCode.Q)) rollInput = 1f; // Roll right

        // Mouse-Controlled Rotation
        mouseX = Input.GetAxis("Mouse X") * mouseSensitivityX;
        // With invertYAxis false the sign is -1, so moving the mouse up pitches the nose up
        // through the torque in ApplyRotation.
        mouseY = Input.GetAxis("Mouse Y") * mouseSensitivityY*(invertYAxis?1:-1);

        // Brake (C)
        isBraking = Input.GetKey(KeyCode.C);
    }

    /// <summary>
    /// For example, W held with a strafe of 0.5 gives 20 forward plus 7.5 right with the default
    /// forces. Multiplying the velocity by 0.95 every physics step also shrinks any speed left
    /// without thrust to about 0.077 of its value after 50 steps (one second at the default 50 Hz
    /// step).
    /// </summary>
    private void ApplyMovementForces()
    {
        if (rb == null) return;

        // Movement Relative to Player Controller
        Vector3 moveForce = Vector3.zero;

        // Forward/Backward Thrust (W/S)
        if (forwardInput > 0)
            moveForce += parentObject.forward * forwardInput * thrustForce; // Use thrustForce for forward
        else if (forwardInput < 0)
            moveForce += parentObject.forward * forwardInput * reverseForce; // Use reverseForce for backward

        // Strafing (A/D)
        moveForce += parentObject.right * strafeInput * strafeForce;

        // Vertical Movement (Space/LeftControl)
        moveForce += parentObject.up * verticalInput * verticalForce;
        rb.AddForce(moveForce);


        // Braking Logic (C)
        if (isBraking)
        {
            // The brake force grows with speed. For example, 10 m/s with brakingForce 5 gives 50
            // against the motion.
            rb.AddForce(-rb.linearVelocity * brakingForce); // Counteract current velocity
        }

        // Roll Motion (Q/E)
        rb.AddTorque(parentObject.forward * rollInput * rollForce);

        // Damping for smoother motion
        rb.linearVelocity *= dampingFactor;
        // This damping is applied after the forces in the same step and comes on top of the
        // Rigidbody's own linearDamping and angularDamping of 0.5.
        rb.angularVelocity *= dampingFactor;
    }
    
    private void ApplyRotation()
    {
        if (rb == null) return;

        // Mouse-Based Pitch/Yaw Motion
        rb.AddTorque(parentObject.right * mouseY * rotationSpeed); // Pitch
        // The mouse deltas are per frame, so the torque grows with how far the mouse moved since
        // the last Update.
        rb.AddTorque(parentObject.up * mouseX * rotationSpeed);    // Yaw
    }

    private void ApplySpeedLimits()
    {
        if (rb == null) return;

        // Clamps while keeping the direction. For example, (60, 0, 80) has magnitude 100 and
        // becomes (30, 0, 40) at maxSpeed 50.
        if (rb.linearVelocity.magnitude > maxSpeed)
            rb.linearVelocity = rb.linearVelocity.normalized * maxSpeed;

        if (rb.angularVelocity.magnitude > maxRotationSpeed)
            rb.angularVelocity = rb.angularVelocity.normalized * maxRotationSpeed;
    }

    /// <summary>
    /// Returns zero when there is no Rigidbody, so callers never need a null check.
    /// </summary>
    public float GetCurrentSpeed()
    {
        return rb != null ? rb.linearVelocity.magnitude : 0f;
    }

    public Vector3 GetVelocity()
    {
        return rb != null ? rb.linearVelocity : Vector3.zero;
    }
}
