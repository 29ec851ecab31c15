/*
 * Moves the player on foot inside the ship as a physics body, with its own gravity that always
 * points opposite the ship model's up axis. Update reads mouse and keys, points gravity along the
 * ship each frame and tests for ground. FixedUpdate then uses the shared moveDirection, isRunning,
 * isGrounded and gravityDirection to apply gravity, walking force and a gradual turn of the body's
 * up toward the floor normal. SetControlMode_Ship and SetControlMode_PlayerInsideShip switch the
 * body between riding the ship as a kinematic child and walking its deck.
 */
using UnityEngine;

public class BRIDAVAN_FirstPersonControllerRigidbody : MonoBehaviour
{
    [Header("Movement Settings")]
    [SerializeField] private float walkSpeed = 5f;
    [SerializeField] private float runSpeed = 10f;
    [SerializeField] private float jumpForce = 5f;
    [SerializeField] private float airControl = 0.5f;
    [SerializeField] private float groundDrag = 6f;
    [SerializeField] private float airDrag = 0.5f;

    [Header("Look Settings")]
    [SerializeField] private float mouseSensitivity = 2f;
    [SerializeField] private float lookXLimit = 80f;
    [SerializeField] public Transform playerCamera; // Asignar la Main Camera en el inspector

    [Header("Ground Detection")]
    [SerializeField] private LayerMask groundMask;
    [SerializeField] private float groundDistance = 0.4f;
    [SerializeField] private Transform groundCheck;

    [Header("Gravity Settings")]
    [SerializeField] private float gravityStrength = 20f;
    [SerializeField] private Vector3 gravityDirection = Vector3.down;
    [SerializeField] private float orientationSpeed = 10f;
    [SerializeField] private float terminalVelocity = 40f;

    // Private variables
    private Rigidbody rb;
    private Vector3 moveDirection;
    private float rotationX;
    public bool isGrounded;
    private bool isRunning;
    public float cameraHeight = 1.4f;
    public CapsuleCollider capsuleCollider;
    public BoxCollider boxCollider;
    public float distanceFromPlayerToShip;

    private void Start()
    {
        // Components are fetched here and again by SetControlMode_PlayerInsideShip, which may run
        // first.
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }
        capsuleCollider = GetComponent<CapsuleCollider>();
        rb = GetComponent<Rigidbody>();
        // Built-in gravity is off because ApplyGravity pushes along gravityDirection instead of
        // world down.
        rb.useGravity = false;
        // Physics may not tip the body; only HandleLook and AlignWithGravity rotate it.
        rb.freezeRotation = true;
        rb.mass = 0.1f;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        // Crear ground check si no existe
        if (groundCheck == null)
        {
            // The probe is placed 0.9 below the pivot, and CheckGround tests a sphere around it.
            GameObject groundCheckObj = new GameObject("GroundCheck");
            groundCheckObj.transform.parent = transform;
            groundCheckObj.transform.localPosition = new Vector3(0f, -0.9f, 0f);
            groundCheck = groundCheckObj.transform;
        }

        // With no camera assigned, the main camera becomes a child of the body at 0.7 above its
        // pivot.
        if (playerCamera == null && Camera.main != null)
        {
            playerCamera = Camera.main.transform;
            
            playerCamera.parent = transform;
            playerCamera.localPosition = new Vector3(0f, 0.7f, 0f);
        }
    }

    private void Update()
    {
        if (S_GeneralControl.instance.ShouldStopUpdates())
        {
            return;
        }

        // Beyond 15 units from the ship centre the general controller is told each frame, for as
        // long as the body stays out there.
        distanceFromPlayerToShip = Vector3.Distance(transform.position, S_GeneralControl.instance.s_ShipController.centerOfTheShip.position);

        if (distanceFromPlayerToShip > 15)
        {
            S_GeneralControl.instance.PlayerIsOutsideTheShipSomehow();
        }

        // Gravity follows the ship model, so a tilted ship gives a tilted floor that the body
        // re-aligns to in AlignWithGravity.
        SetGravityDirection(-S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up);

        if (S_GeneralControl.instance.player.isAlive == true)
        {
            HandleInput();
            HandleLook();
        }
        else
        {
            // A dead player gets no input, so on the ground HandleMovement steers tangential
            // velocity toward zero.
            moveDirection = Vector3.zero;
        }

        CheckGround();
    }

    /// <summary>
    /// Disabling the script stops its Update and FixedUpdate, and the kinematic body is carried by
    /// its ship parent without physics moving it.
    /// </summary>
    public void SetControlMode_Ship()
    {
        enabled = false;
        transform.parent = S_GeneralControl.instance.s_ShipController.playerShip.transform;
        rb.isKinematic = true;
        DisableCamera();
    }

    public void SetControlMode_PlayerInsideShip()
    {
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (capsuleCollider == null)
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }
        capsuleCollider.enabled= true;
        boxCollider.enabled= false;
        rb.isKinematic = false;
        rb.freezeRotation = true;

        enabled = true;
        rb.mass = 0.1f;

        // Camera at cameraHeight (1.4 by default) and a 1.4-tall capsule centred at 0.7, so the
        // capsule's bottom sits at the pivot.
        playerCamera.localPosition = Vector3.up * cameraHeight;
        capsuleCollider.height = 1.4f;
        capsuleCollider.center = Vector3.up * 0.7f;
        transform.parent = S_GeneralControl.instance.s_ShipController.playerShip.transform;

        // Drops the body along the ship's down axis onto the plane through the ship's origin. If
        // that plane is not below the pivot the raycast fails and the position is kept.
        Plane groundPlane = new Plane(S_GeneralControl.instance.s_ShipController.playerShip.transform.up, S_GeneralControl.instance.s_ShipController.playerShip.transform.position );
        Ray ray = new Ray(transform.position, -S_GeneralControl.instance.s_ShipController.playerShip.transform.up );
        float distance = 0.0f;
        if( groundPlane.Raycast( ray, out distance ) )
        {
            transform.position = ray.GetPoint( distance );
        }
        EnableCamera();
    }

    public void EnableCamera()
    {
        playerCamera.gameObject.SetActive(true);
    }

    public void DisableCamera()
    {
        playerCamera.gameObject.SetActive(false);
    }

    private void FixedUpdate()
    {
        ApplyGravity();
        HandleMovement();
        AlignWithGravity();
    }

    private void HandleInput()
    {
        // Input de movimiento
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");
        
        // Input is built in world space from the body's own axes. A diagonal has a length of about
        // 1.41, which HandleMovement normalizes away.
        moveDirection = transform.right * horizontal + transform.forward * vertical;
        isRunning = Input.GetKey(KeyCode.LeftShift);

        // Salto
        if (Input.GetKeyDown(KeyCode.Space) && isGrounded)
        {
            Jump();
        }
    }

    private void HandleLook()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;

        // Pitch is kept in rotationX and clamped. With the default limit of 80, rotationX 79 and
        // mouseY -3 give 82, which is cut to 80.
        rotationX -= mouseY;
        rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);

        // Rotación de la cámara (X)
        playerCamera.localRotation = Quaternion.Euler(rotationX, 0f, 0f);

        // Rotación del personaje (Y)
        transform.Rotate(Vector3.up, mouseX);
    }

    private void CheckGround()
    {
        // Anything in groundMask within 0.4 of the probe counts as ground.
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        
        // Aplicar drag según el estado en el suelo
        rb.linearDamping = isGrounded ? groundDrag : airDrag;

        // Eliminar velocidad residual en gravedad cuando está en suelo
        if (isGrounded)
        {
            // When grounded, the part of the velocity going into the floor is removed. Gravity
            // (0,-1,0) and velocity (2,-3,0) give a dot of 3, a projection of (0,-3,0) and a
            // result of (2,0,0).
            if (Vector3.Dot(rb.linearVelocity, gravityDirection.normalized) > 0)
            {
                rb.linearVelocity = rb.linearVelocity - Vector3.Project(rb.linearVelocity, gravityDirection);
            }
        }
    }

    private void ApplyGravity()
    {
        // No pull is added while the body stands on ground and already moves along gravity, so it
        // does not push into the floor.
        if (isGrounded )
        {
            if( Vector3.Dot( rb.linearVelocity,gravityDirection ) > 0 )
            {
                return;
            }
        }
        // Acceleration mode ignores the 0.1 mass. Force is added only while speed along gravity is
        // below terminalVelocity, 40 by default.
        if (Vector3.Dot(rb.linearVelocity, gravityDirection.normalized) < terminalVelocity)
        {
            rb.AddForce( gravityDirection.normalized * gravityStrength, ForceMode.Acceleration);
        }
    }

    private void HandleMovement()
    {
        float speed = isRunning ? runSpeed : walkSpeed;
        Vector3 targetVelocity = moveDirection.normalized * speed;

        // Control de movimiento diferente según estado
        if (isGrounded)
        {
            // On the ground the tangential velocity is set to the target in a single step, and the
            // part along gravity is kept. Walking at 5 forward from a sideways (1,0,0) gives a
            // change of (-1,0,5).
            Vector3 currentVelocity = Vector3.ProjectOnPlane(rb.linearVelocity, -gravityDirection.normalized);
            Vector3 velocityChange = targetVelocity - currentVelocity;
            rb.AddForce(velocityChange, ForceMode.VelocityChange);
        }
        else
        {
            // Control aéreo limitado
            rb.AddForce(targetVelocity * airControl, ForceMode.Acceleration);
        }
    }

    private void AlignWithGravity()
    {
        Vector3 targetUp = -gravityDirection.normalized;
        if (targetUp != Vector3.zero)
        {
            // The shortest turn from the current up to the target keeps the heading. At a 0.02 s
            // fixed step and speed 10, each step closes 20% of the remaining angle.
            Quaternion targetRotation = Quaternion.FromToRotation(transform.up, targetUp) * transform.rotation;
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.fixedDeltaTime * orientationSpeed);
        }
    }

    private void Jump()
    {
        Vector3 jumpDir = -gravityDirection.normalized;
        // At the mass of 0.1 that both setup paths give the body, an impulse of 5 is a velocity
        // change of 50 along up.
        rb.AddForce( jumpDir * jumpForce, ForceMode.Impulse);
    }

    public void SetGravityDirection(Vector3 newDirection)
    {
        // A zero vector is ignored, so gravityDirection stays a unit vector and the last valid
        // direction is kept.
        if (newDirection != Vector3.zero)
        {
            gravityDirection = newDirection.normalized;
        }
    }

    private void OnDrawGizmos()
    {
        // The probe sphere is drawn only in play mode, green on ground and red otherwise.
        if( Application.isPlaying == false )
        {
            return;
        }

        // Visualizar el ground check
        Gizmos.color = isGrounded ? Color.green : Color.red;
        if (groundCheck != null)
        {
            Gizmos.DrawWireSphere(groundCheck.position, groundDistance);
        }

        Gizmos.color = Color.blue;

        if (rb != null)
        {
            Gizmos.color = Color.yellow;
        }
    }
}
