/*
 * Flies the player through open space as a free-rotating physics body with no gravity. Update
 * turns it with the mouse. FixedUpdate scales velocity by a damping factor, then adds thrust from
 * WASD, Space and LeftControl and roll torque from Q and E. InitializeController sets the body and
 * colliders for flight. TransitionToControllersInsideShip runs a coroutine that glides the body
 * onto the ship floor, turns its up to match the ship, raises the walking controller's camera, and
 * then sets transitionToInsideReady for other code to check. The enemy-target members pass through
 * to the shared player object.
 */
using System.Collections;
using System.Collections.Generic;
using ObvoDex.Astervoid;
using UnityEngine;

public class BRIDAVAN_FirstPersonControllerRigidbodyInSpace : MonoBehaviour, IEnemyTarget
{
    [Header("Movement Settings")]
    [SerializeField] private float thrustForce = 10f;
    [SerializeField] private float rollSpeed = 100f;
    /// <summary>
    /// Velocity is multiplied by this each physics step. At 50 steps per second, 0.95 leaves about
    /// 8% of the speed after one second.
    /// </summary>
    [SerializeField] private float dampingFactor = 0.95f;  // Para frenado gradual

    [Header("Input Sensitivity")]
    [SerializeField] private float mouseSensitivity = 2f;

    /// <summary>
    /// Seconds taken to turn up toward the ship during the landing glide. The coroutine sets it to
    /// 0.5 before it starts.
    /// </summary>
    [SerializeField] private float rotationDuration = 0.25f;
    [SerializeField] private AnimationCurve rotationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    
    [SerializeField] private bool invertY = false;
    private Rigidbody rb;
    private Quaternion targetRotation;
    public CapsuleCollider capsuleCollider;
    public BoxCollider boxCollider;
    void Start()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (capsuleCollider == null)
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }
        // Without a rigidbody the script logs an error and turns itself off so its physics code
        // never runs.
        if (rb == null)
        {
            Debug.LogError("RigidBody component required for SpaceFlightController!");
            enabled = false;
            return;
        }
            
        rb.useGravity = false;
        targetRotation = transform.rotation;
        InitializeController();
    }

    public bool transitionToInsideReady = false;
    public void TransitionToControllersInsideShip()
    {
        StartCoroutine( Coroutine_TransitionToControllersInsideTheShip() );
    }

    IEnumerator Coroutine_TransitionToControllersInsideTheShip()
    {
        // The flag is cleared first so that code waiting on it holds until this glide is finished.
        transitionToInsideReady = false;
        boxCollider.enabled = false;
        Vector3 groundTargetPosition = transform.position;
        // The floor target is where the ship model's down axis from the body meets the ship's
        // plane. If the raycast misses, the target stays at the current position and only the
        // rotation and camera move.
        Plane groundPlane = new Plane(S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up, S_GeneralControl.instance.s_ShipController.playerShipModel.transform.position );
        Ray ray = new Ray(transform.position, -S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up );
        float distance = 0.0f;
        if( groundPlane.Raycast( ray, out distance ) )
        {
            groundTargetPosition = ray.GetPoint( distance );
        }
        
        bool salir = false;
        float elapsedTime = 0f;

        rotationDuration = 1.0f /2.0f;
        while (salir == false)
        {
            float distanceToTarget = Vector3.Distance(transform.position, groundTargetPosition);
        Debug.Log("DRAWING LINE RAY, Distance: " + Vector3.Distance(transform.position, groundTargetPosition).ToString() );
            Debug.DrawLine(transform.position, groundTargetPosition, Color.green );
            // The body moves at 3 units per second and MoveTowards never overshoots the target.
            transform.position = Vector3.MoveTowards(transform.position, groundTargetPosition, 
                3.0f * Time.deltaTime);
                
            if (elapsedTime < rotationDuration)
            {
                // The curve eases the blend. At 0.25 s of 0.5, t is 0.5 and EaseInOut gives 0.5,
                // so this frame turns up halfway toward the ship's up. Each frame starts from the
                // already-turned up, so the turn closes in, and after rotationDuration the
                // rotation stops.
                float t = elapsedTime / rotationDuration;
                float curveValue = rotationCurve.Evaluate(t);

                elapsedTime += Time.deltaTime;

                Vector3 newDirection = Vector3.Slerp(
                    transform.up, 
                    S_GeneralControl.instance.s_ShipController.playerShipModel.transform.up,
                    curveValue
                );

                transform.rotation = Quaternion.FromToRotation(transform.up, newDirection ) * transform.rotation;
            }

            // Only within 1 unit of the floor target does the walking controller's camera slide
            // toward head height 1.4 at 3 units per second.
            if (distanceToTarget < 1.0f)
            {
                S_GeneralControl.instance.s_firstPersonController.playerCamera.transform.localPosition = Vector3.MoveTowards(S_GeneralControl.instance.s_firstPersonController.playerCamera.transform.localPosition, Vector3.up * 1.4f, 
                3.0f * Time.deltaTime);
            }

            // The loop ends only when the body is within 0.15 of the target and the camera is
            // within 0.1 of head height. Until then it yields once per frame.
            bool bodyOnFloor =  (distanceToTarget < 0.15f );
            bool cameraAtHeadHeight =  Vector3.Distance(S_GeneralControl.instance.s_firstPersonController.playerCamera.transform.localPosition, Vector3.up * 1.4f) < 0.1f;

            if (bodyOnFloor && cameraAtHeadHeight )
            {
                salir = true;
            }
            yield return null;
        }
        transitionToInsideReady = true;
    }

    public void InitializeController()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
        if (capsuleCollider == null)
        {
            capsuleCollider = GetComponent<CapsuleCollider>();
        }
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider>();
        }

        // Flight uses the box collider. The capsule is turned off and shrunk to 0.25 around the
        // pivot.
        capsuleCollider.enabled = false;
        boxCollider.enabled = true;
        // The body leaves the ship's hierarchy so the ship's motion no longer carries it, and its
        // first child is moved back to the body's origin.
        transform.parent = null;
        transform.GetChild(0).localPosition = Vector3.zero;
        // Rotation is unfrozen so the roll torque can turn it. A mass of 100 scales thrust,
        // angular damping of 2.75 lets roll settle, and linear damping stays low because
        // FixedUpdate damps speed itself.
        rb.freezeRotation = false;
        rb.mass = 100.0f;
        rb.linearDamping = 0.01f;
        rb.angularDamping = 2.75f;
        capsuleCollider.height = 0.25f;
        capsuleCollider.center = Vector3.zero;
    }

    void Update()
    {
        if (S_GeneralControl.instance.ShouldStopUpdates())
        {
            return;
        }

        if (S_GeneralControl.instance.player.isAlive == true)
        {
            float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
            // With invertY false the vertical axis is negated. Each frame's yaw and pitch are
            // applied in local space with no clamp, so any orientation can be reached.
            float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity * (invertY ? 1 : -1);

            transform.Rotate(Vector3.up, mouseX);
            transform.Rotate(Vector3.right, mouseY);
        }
    }

    void FixedUpdate()
    {
        // Aplicar damping (reducción gradual de velocidad)
        rb.linearVelocity *= dampingFactor;

        Vector3 moveDirection = Vector3.zero;
        Vector3 rollDirection = Vector3.zero;

        if (S_GeneralControl.instance.player.isAlive == true)
        {
            // Movimiento lineal (WASD + Space/LeftControl)
            if (Input.GetKey(KeyCode.W)) moveDirection += transform.forward; // Adelante
            if (Input.GetKey(KeyCode.S)) moveDirection -= transform.forward; // Atrás
            if (Input.GetKey(KeyCode.A)) moveDirection -= transform.right;    // Izquierda
            if (Input.GetKey(KeyCode.D)) moveDirection += transform.right;    // Derecha
            if (Input.GetKey(KeyCode.Space)) moveDirection += transform.up;    // Arriba
            
            // Opposite keys cancel. Below a length of 0.1 no thrust is added, and above it the
            // direction is normalized so diagonals are not faster.
            if (Input.GetKey(KeyCode.LeftControl)) moveDirection -= transform.up; // Abajo
            
            // Rotación alrededor del eje Z (Roll - Q/E)
            if (Input.GetKey(KeyCode.Q)) rollDirection = transform.forward;   // Rotar izquierda
            // E is checked after Q, so holding both rolls right.
            if (Input.GetKey(KeyCode.E)) rollDirection = -transform.forward;  // Rotar derecha
        }
 
        // Aplicar fuerzas
        if (moveDirection.magnitude > 0.1f)
        {
            // Default force mode divides by mass: 10 on a mass of 100 is 0.1 units per second
            // squared.
            rb.AddForce(moveDirection.normalized * thrustForce);
        }
 
        // Torque is added every step, and is zero when neither roll key is held.
        rb.AddTorque(rollDirection * rollSpeed);
    }

    public bool IsAlive()
    {
        return S_GeneralControl.instance.player.isAlive;
    }

    public void DealDamage(float damage)
    {
        // Damage goes through the shared player, which handles death.
        S_GeneralControl.instance.player.DamagePlayer(damage);
    }

    public Vector3 GetPosition()
    {
        return this.transform.position;
    }
    
    public Transform GetTransform()
    {
        return this.transform;
    }
}
