/*
 * A floating creature driven by a per-frame state machine: it wanders around a centre point,
 * chases its target once within detectionRange, charges briefly, dashes to a fixed point, backs
 * off on cooldown, and recoils when hit. Every five seconds it re-picks its target between the
 * first-person player and the ship's enemy targets. Contact with a Player or WeakPoint collider
 * deals damage, and health reaching zero turns it into a falling physics body destroyed a second
 * later. Movement sets the rigidbody's velocity directly.
 */
using System.Linq;
using UnityEngine;

public class M_Voidmite : MonoBehaviour
{
    private float pInRangeCounter = -1;
    public void PlayerInRange()
    {
        enabled = true;
        pInRangeCounter = 0.1f;
    }

    public float voidmiteDamage = 15f;

    [Header("References")]
    [SerializeField] private Transform skullModel;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private Rigidbody rB;

    [Header("Movement Settings")]
    [SerializeField] private float wanderSpeed = 2f;
    [SerializeField] private float chaseSpeed = 5f;
    [SerializeField] private float attackSpeed = 10f;
    [SerializeField] private float wanderRadius = 10f;
    [SerializeField] private float detectionRange = 8f;
    [SerializeField] private float attackDistance = 3f;
    [SerializeField] private float attackChargeTime = 1f;
    [SerializeField] private float attackCooldown = 3f;

        /// <summary>
        /// Copied into attackDistance by FindBestTarget, depending on whether the player on foot or
        /// a ship target is chosen.
        /// </summary>
        public float attackDistanceToPlayer = 8f;
    public float attackDistanceToShip = 3f;

    [Header("Rotation Settings")]
    [SerializeField] private float rotationSpeed = 5f;
    [SerializeField] private float idleRotationSpeed = 30f;
    [SerializeField] private float bobSpeed = 1.5f;
    [SerializeField] private float bobAmount = 0.2f;
    [SerializeField] private bool canAttack = true;

    [Header("Recoil Settings")]
    [SerializeField] private float recoilDuration = 0.5f;
    [SerializeField] private float recoilSpeed = 8f;

    private enum SkullState
    {
        Wander,
        Chase,
        Charging,
        Attack,
        Cooldown,
        Recoil,
        Dead
    }

    /// <summary>
    /// ChangeState is the path between states, except CreatureDead, which sets Dead directly.
    /// </summary>
    [SerializeField] private SkullState currentState = SkullState.Wander;
    private Vector3 wanderTarget;
    private Vector3 startPosition;
    [SerializeField]
    private Vector3 attackTarget;
    /// <summary>
    /// Reset by ChangeState; Charging, Cooldown and Recoil use it as their timer.
    /// </summary>
    private float timeSinceStateChange = 0f;
    private Vector3 recoilDirection;

    public float myHealth = 100;
    public S_UI_Bar healthBar;

    public AudioSource audioSource;
    public AudioClip clip_ReceiveDamage;
    public AudioClip clip_Dead;
    public AudioClip clip_Attack;


    public bool isAlive = true;

    // PLayer or ship
    public Transform currentChasingTarget;

    // Eye
    public Transform eyeTransform;
    public Vector3 idleEyeRotation;


    private float timeSinceLastTargetUpdate = 0f;

    void Start()
    {
        rB = GetComponent<Rigidbody>();

        // Stored so Update can put the eye back to its resting angle each frame before the combat
        // states aim it.
        idleEyeRotation = eyeTransform.localEulerAngles;

        // Pick the initial target
        FindBestTarget();

        // Pick an initial wander target around the start position
        SetNewWanderTarget();

        healthBar.SetValue(1f);
    }

    /// <summary>
    /// The player is chosen only while alive and on foot outside the ship. Otherwise the ship's
    /// targets are sorted by descending distance, so the loop settles on the farthest one still
    /// alive, and the target stays null if none is. The chosen target's position also becomes the
    /// wander centre, so the creature loiters near it.
    /// </summary>
    void FindBestTarget()
    {
        currentChasingTarget = null;

        if (S_GeneralControl.instance.player.isAlive
            && S_GeneralControl.instance.currentControlMode == S_GeneralControl.CurrentControlMode.FirstPerson_OutsideShip)
        {
            Debug.Log("Busco al player");
            currentChasingTarget = S_GeneralControl.instance.s_firstPersonController.transform;
            attackDistance = attackDistanceToPlayer;
        }
        else
        {
            Debug.Log("Busco target fuera de la nave");
            attackDistance = attackDistanceToShip;

            var enemigos = S_PlayerShip.instance.enemyTargets.OrderByDescending(obj => Vector3.Distance(obj.GetPosition(), transform.position)).ToList();
            foreach (var enemy in enemigos)
            {
                if (enemy.IsAlive())
                {
                    currentChasingTarget = enemy.GetTransform();
                    break;
                }
            }
        }

        if (currentChasingTarget != null)
        {
            startPosition = currentChasingTarget.position;
            attackTarget = startPosition;
        }
        else
        {
            startPosition = transform.position;
        }

        // Restarts the five-second re-targeting clock, whether the call came from Update, Start or
        // a kill.
        timeSinceLastTargetUpdate = 0;
    }

    void Update()
    {
        timeSinceStateChange += Time.deltaTime;
        timeSinceLastTargetUpdate += Time.deltaTime;

        // FindBestTarget zeroes the counter, so re-targeting repeats about every five seconds.
        if (timeSinceLastTargetUpdate > 5f)
        {
            FindBestTarget();
        }

        // Bobbing effect for the skull model
        if (skullModel != null)
        {
            float bobOffset = Mathf.Sin(Time.time * bobSpeed) * bobAmount;
            skullModel.localPosition = new Vector3(0f, bobOffset, 0f);

            // Rotate skull when in idle state
            if (currentState == SkullState.Wander)
            {
                skullModel.Rotate(0, idleRotationSpeed * Time.deltaTime, 0, Space.World);
            }
        }


        // Check for player detection
        if (currentChasingTarget != null && currentState == SkullState.Wander
            && currentState != SkullState.Dead && Vector3.Distance(transform.position, currentChasingTarget.position) <= detectionRange)
        {

            // Only Wander switches to Chase here; with detectionRange 8 the creature reacts once
            // its target is within 8 units.
            ChangeState(SkullState.Chase);
        }


        // Resetting the eye every frame means it only looks at the target in the states below that
        // call LookAt after this.
        if(currentState != SkullState.Dead) { eyeTransform.localEulerAngles = idleEyeRotation; }

        // The bar is hidden every frame and the combat states re-enable it, so it shows only while
        // fighting.
        healthBar.DisableBar();
        // While the player is dead the state machine does not run, and the creature is put back
        // into Wander.
        if (S_GeneralControl.instance.player.isAlive)
        {
            // State machine
            switch (currentState)
            {
                case SkullState.Wander:
                    HandleWandering();
                    break;

                case SkullState.Chase:
                    healthBar.EnableBar();
                    eyeTransform.LookAt(currentChasingTarget);
                    ChasePlayer();
                    break;

                case SkullState.Charging:
                    eyeTransform.LookAt(currentChasingTarget);
                    healthBar.EnableBar();
                    ChargeAttack();
                    break;

                case SkullState.Attack:
                    eyeTransform.LookAt(currentChasingTarget);
                    healthBar.EnableBar();
                    // The rigidbody is made non-kinematic so the velocity set for the dash
                    // actually moves it.
                    rB.isKinematic = false;
                    PerformAttack();
                    break;

                case SkullState.Cooldown:
                    healthBar.EnableBar();
                    HandleCooldown();
                    break;

                case SkullState.Recoil:
                    healthBar.EnableBar();
                    HandleRecoil();
                    break;
            }
        } else
        {
            if (currentState != SkullState.Wander)
            {
                ChangeState(SkullState.Wander);
            }
        }

        if (!isAlive)
        {
            healthBar.DisableBar();
        }
    }

    /// <summary>
    /// Sets velocity rather than adding force, so speed snaps to the given value, and within 0.1
    /// units it stops; a goal 5 units ahead at speed 2 gives velocity 2 along that line.
    /// </summary>
    private void MoveToPositionWithSpeed(Vector3 position, float speed)
    {
        Vector3 dir = (position - transform.position).normalized;
        if (Vector3.Distance(transform.position, position) > 0.1f)
        {
            rB.linearVelocity = dir * speed;
        } else
        {
            rB.linearVelocity = Vector3.zero;
        }
    }

    private void HandleWandering()
    {
        MoveToPositionWithSpeed(wanderTarget, wanderSpeed);

        // Check if we've reached the target or need a new one
        if (Vector3.Distance(transform.position, wanderTarget) < 0.5f)
        {
            // The 0.5 arrival radius is well above the 0.1 stopping radius, so a new point is
            // picked before the creature stalls.
            SetNewWanderTarget();
        }

        // Look in the direction we're moving
        LookAtTarget(wanderTarget);
    }

    private void ChasePlayer()
    {
        if (currentChasingTarget == null)
        {
            ChangeState(SkullState.Wander);
            return;
        }

        float distance = Vector3.Distance(transform.position, currentChasingTarget.position);

        // With attackDistance 3, charging starts at 3.5 units; when canAttack is false it instead
        // holds a point attackDistance away on its own side of the target, at half chase speed.
        if (distance <= attackDistance + 0.5f)
        {
            if (canAttack)
            {
                ChangeState(SkullState.Charging);
            }
            else
            {
                Vector3 dir = (transform.position - currentChasingTarget.position).normalized;
                Vector3 targetPos = currentChasingTarget.position + dir * attackDistance;
                MoveToPositionWithSpeed(targetPos, chaseSpeed * 0.5f);
            }
        }
        else
        {
            MoveToPositionWithSpeed(currentChasingTarget.position, chaseSpeed);
        }

        LookAtTarget(currentChasingTarget.position);

        // Lost player if they got too far away
        if (distance > detectionRange * 1.5f)
        {
            // With detectionRange 8 the chase drops beyond 12 units, wider than the 8 needed to
            // start, so a target hovering near 8 does not toggle the state.
            ChangeState(SkullState.Wander);
        }
    }

    private void ChargeAttack()
    {
        // Face the target while charging
        if (currentChasingTarget != null)
        {
            LookAtTarget(currentChasingTarget.position);
        }

        if (timeSinceStateChange >= attackChargeTime)
        {
            if (currentChasingTarget != null)
            {
                // The position is captured once, so the dash goes to where the target stood when
                // charging ended, not where it moves afterwards.
                attackTarget = currentChasingTarget.position;
                ChangeState(SkullState.Attack);
            }
            else
            {
                ChangeState(SkullState.Wander);
            }
        }
    }

    private void PerformAttack()
    {
        MoveToPositionWithSpeed(attackTarget, attackSpeed);

        // If we reached or passed the attack target
        if (Vector3.Distance(transform.position, attackTarget) < 0.1f)
        {
            // Getting within 0.1 of the captured point ends the dash; touching a Player or
            // WeakPoint collider first ends it earlier through OnCollisionEnter.
            ChangeState(SkullState.Cooldown);
        }
    }

    private void HandleCooldown()
    {
        // Back away slightly during cooldown
        if (currentChasingTarget != null)
        {
            Vector3 directionAway = (transform.position - currentChasingTarget.position).normalized;
            // The goal sits 3 units away and is recomputed each frame, so it keeps drifting back
            // at wanderSpeed * 0.5, 1 unit per second by default.
            MoveToPositionWithSpeed(transform.position + directionAway * 3f, wanderSpeed * 0.5f);
            LookAtTarget(currentChasingTarget.position);
        }

        // After cooldown, go back to normal behavior
        if (timeSinceStateChange >= attackCooldown)
        {
            canAttack = true;
            // After attackCooldown, 3 s by default, it resumes chasing if the target is still
            // within detectionRange, else it wanders.
            if (currentChasingTarget != null && Vector3.Distance(transform.position, currentChasingTarget.position) <= detectionRange)
            {
                ChangeState(SkullState.Chase);
            }
            else
            {
                ChangeState(SkullState.Wander);
            }
        }
    }

    private void HandleRecoil()
    {
        // The goal is always one unit along recoilDirection from the current position, beyond the
        // 0.1 stop radius, so it moves at a steady recoilSpeed (8) for recoilDuration (0.5 s),
        // about 4 units.
        MoveToPositionWithSpeed(transform.position + recoilDirection, recoilSpeed);

        // Spin skull during recoil
        if (skullModel != null)
        {
            float spinAmount = 0.2f;
            // The angles are small values in degrees, giving a slight wobble; LookAtTarget resets
            // the rotation to identity in later states.
            skullModel.localRotation = Quaternion.Euler(
                spinAmount * Mathf.Sin(Time.time * 30f),
                spinAmount * Mathf.Cos(Time.time * 20f),
                spinAmount * Mathf.Sin(Time.time * 40f)
            );
        }

        if (timeSinceStateChange >= recoilDuration)
        {
            if (currentChasingTarget != null && Vector3.Distance(transform.position, currentChasingTarget.position) <= detectionRange)
            {
                ChangeState(SkullState.Chase);
            }
            else
            {
                ChangeState(SkullState.Wander);
            }
        }
    }


    private void SetNewWanderTarget()
    {
        Vector3 randomDirection = Random.insideUnitSphere * wanderRadius;
        // Centred on startPosition, which FindBestTarget sets to the target's position, so
        // wandering stays within wanderRadius of it.
        wanderTarget = startPosition + randomDirection;
    }

    private void LookAtTarget(Vector3 target)
    {
        // The target's height is replaced by our own, so only yaw changes; Slerp with
        // rotationSpeed * deltaTime, about 0.08 at 60 fps, closes part of the gap each frame.
        Vector3 direction = new Vector3(target.x, transform.position.y, target.z) - transform.position;
        if (direction != Vector3.zero)
        {
            Quaternion targetRotation = Quaternion.LookRotation(direction);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

            // Ensure skull stays upright while body rotates
            if (skullModel != null)
            {
                // Preserve bobbing effect
                Vector3 bobPosition = skullModel.localPosition;
                skullModel.localRotation = Quaternion.identity; // Reset skull rotation to match body
                skullModel.localPosition = bobPosition; // Keep bobbing
            }
        }
    }

    private void ChangeState(SkullState newState)
    {
        currentState = newState;
        timeSinceStateChange = 0f;
    }

    private void OnDrawGizmosSelected()
    {
        // Visualize detection range
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRange);

        // Visualize attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackDistance);

        // Visualize wander area
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(startPosition, wanderRadius);

        // Current attack target
        Gizmos.color = Color.magenta;
        Gizmos.DrawWireSphere(attackTarget, 0.25f);
    }

    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Collide with" + collision.gameObject.name);

        // Attack the player
        if (collision.gameObject.CompareTag("Player") || collision.gameObject.CompareTag("WeakPoint"))
        {
            // Read from the collided transform itself; without an IEnemyTarget no damage is dealt,
            // but the state still becomes Cooldown.
            IEnemyTarget enemyTarget = collision.transform.GetComponent<IEnemyTarget>();
            if (enemyTarget != null)
            {
                enemyTarget.DealDamage(voidmiteDamage);

                // A kill re-picks the target at once instead of waiting for the five-second
                // refresh.
                if (!enemyTarget.IsAlive())
                {
                    FindBestTarget();
                }

                // Sound
                audioSource.PlayOneShot(clip_Attack);
            }

            ChangeState(SkullState.Cooldown);
        }
    }

    /// <summary>
    /// Example: 100 health and a 15 hit leave 85 and a bar at 0.85; the divisor of 100 treats 100
    /// as full health.
    /// </summary>
    public void TakeDamage(float amount, Vector3 hitDirection)
    {
        myHealth -= amount;
        if (myHealth <= 0)
        {
            healthBar.DisableBar();

            // CreatureDead checks isAlive, so further lethal hits after death have no extra
            // effect.
            CreatureDead();
        }
        else
        {
            audioSource.PlayOneShot(clip_ReceiveDamage);
            healthBar.SetValue(myHealth / 100f);

            // Only a hit that leaves it alive makes it recoil; the killing hit keeps the Dead state.
            recoilDirection = hitDirection.normalized;
            ChangeState(SkullState.Recoil);
        }
    }

    public float DealDamage(float d)
    {
        // Hits through this path push the recoil backward along the creature's facing; the
        // returned value is the input unchanged.
        TakeDamage(d, -transform.forward);

        return d;
    }

    private void CreatureDead()
    {
        if (isAlive)
        {
            S_VFX.instance.VoidmiteKilled(transform.position);

            audioSource.PlayOneShot(clip_Dead);

            isAlive = false;

            // Gravity, a backward impulse and a random spin turn it into a falling body for the
            // second before DeathRoutine destroys it.
            rB.useGravity = true;
            rB.isKinematic = false;
            rB.angularDamping = 1;
            rB.AddForce(-5 * transform.forward, ForceMode.Impulse);
            rB.AddTorque(0.5f * Random.insideUnitSphere, ForceMode.Impulse);

            currentState = SkullState.Dead;
            healthBar.DisableBar();

            StartCoroutine(DeathRoutine());
        }
    }

    private System.Collections.IEnumerator DeathRoutine()
    {
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
