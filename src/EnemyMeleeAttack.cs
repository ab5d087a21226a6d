/*
 * Drives a ground melee enemy each frame. When the player is within detectionRange and visible, it
 * faces them, walks toward them and attacks once closer than stopDistance. After losing sight it
 * stands still for loseSightDelay, then patrols within patrolRange of its spawn x. An attack runs
 * as a coroutine with a wind-up, an active window that damages each target once, a recovery and a
 * cooldown that Update counts down. spriteRenderer.flipX carries the facing, with true meaning
 * right, and the hitbox and ground probe follow it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyMeleeAttack : MonoBehaviour
{
    [Header("Detection & Movement")]
    [SerializeField] private float detectionRange = 20f;
    [SerializeField] private float stopDistance = 2f;
    [SerializeField] private float moveSpeed = 3f;
    [SerializeField] private LayerMask losMask;

    [Header("Attack Settings")]
    [SerializeField] private Transform attackTransform;
    [SerializeField] private LayerMask attackMask;
    [SerializeField] private float attackRange = 2f;
    [SerializeField] private float attackHeight = 2f;
    [SerializeField] private float attackDuration = 0.2f;
    [SerializeField] private float attackDelay = 0.5f;
    [SerializeField] private float attackRate = 1.5f;
    [SerializeField] private float damageAmount = 2f;

    [Header("Ground Check Stuff")]
    [SerializeField] private Transform groundCheck;
    [SerializeField] private LayerMask groundMask;
    [SerializeField] private float groundCheckDistance = 0.3f;
    private string groundTag = "Ground";

    [Header("Patrol Stuff")]
    [SerializeField] private float patrolRange = 5f;
    [SerializeField] private float patrolSpeed = 3f;
    [SerializeField] private float loseSightDelay = 2f;

    private Vector2 startPosition;
    private bool movingRight = true;
    private bool playerInSight = false;
    private float loseSightTimer;

    private GameObject player;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb;
    private float attackTimer;
    private bool isAttacking = false;
    private bool isTryingToAttack = false;
    private bool attackActiveFrames = false;
    /// <summary>
    /// Targets already damaged in the current swing. It is cleared when each active window opens,
    /// so one swing deals damageAmount at most once per target, even across frames or multiple
    /// colliders.
    /// </summary>
    private readonly HashSet<IDamagable> hitThisSwing = new HashSet<IDamagable>();
    private Animator animator;
    private EnemyHealth health;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        player = GameObject.FindGameObjectWithTag("Player");
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        health = GetComponent<EnemyHealth>();
        startPosition = transform.position;
    }

    void Update()
    {
        // Looked up by tag every frame; when no Player-tagged object exists, the early return also
        // freezes the cooldown and the animator Speed.
        player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
        {
            return; // Do nothing if the player is gone, so this enemy stops behaving
        }

        // Sight needs range and a clear linecast: the first collider on losMask along the segment
        // must be tagged Player, so anything on that mask in between hides the player.
        float distanceToPlayer = Vector2.Distance(transform.position, player.transform.position);

        // Line-of-sight
        RaycastHit2D hit = Physics2D.Linecast(transform.position, player.transform.position, losMask);

        // Decide behaviour
        if (distanceToPlayer <= detectionRange && hit.collider != null && hit.collider.CompareTag("Player"))
        {
            // Player in sight
            playerInSight = true;
            loseSightTimer = 0f;
            FacePlayer();

            // Move toward the player if outside stopping distance and ground exists
            if (distanceToPlayer > stopDistance && CheckIfGroundInFront())
            {
                // The branches are tried in order: chase while farther than stopDistance with
                // ground ahead, otherwise halt at a ledge, otherwise attack when closer than
                // stopDistance. At exactly stopDistance with ground ahead, no branch runs and
                // horizontal velocity is left unchanged.
                MoveTowardPlayer();
            }
            else if (!CheckIfGroundInFront() || isTryingToAttack) 
            {
                rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
            }
            else if (distanceToPlayer < stopDistance && !isAttacking)
            {
                rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
                TryAttack();
            }
        }
        else if (playerInSight)
        {
            // just lost sight of the player
            loseSightTimer += Time.deltaTime;
            // Horizontal motion stops while sight is lost. Any sighting resets the timer, so with
            // loseSightDelay 2 the enemy waits for two seconds of continuous absence before
            // patrolling.
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);

            // if player stays out of sight for a while, stop chasing
            if (loseSightTimer >= loseSightDelay)
            {
                playerInSight = false;
            }
        }
        else
        {
            // Patrol if we never saw the player (or have lost them completely)
            Patrol();
        }

        // Attack cooldown
        if (attackTimer > 0)
        {
            // attackTimer is only set after a full swing. With defaults a swing takes 0.3 + 0.2 +
            // 0.8 seconds, plus attackDelay 0.5, so swings start at least 1.8 seconds apart.
            attackTimer -= Time.deltaTime;
        }

        if (animator != null)
        {
            float speed = Mathf.Abs(rb.linearVelocity.x);
            animator.SetFloat("Speed", speed);
        }
    }

    void FacePlayer()
    {
        // A player at exactly the same x falls into the else branch, and the enemy faces left.
        if (player.transform.position.x - transform.position.x > 0)
        {
            spriteRenderer.flipX = true;
            // The hitbox and ground probe sit on the facing side; chasing puts the hitbox at ±0.3
            // while patrolling puts it at ±0.5.
            attackTransform.localPosition = new Vector3(0.3f, 0f, 0);
            groundCheck.localPosition = new Vector3(0.55f, -0.4f, 0);

        }
        else
        {
            spriteRenderer.flipX = false;
            attackTransform.localPosition = new Vector3(-0.3f, 0f, 0);
            groundCheck.localPosition = new Vector3(-0.55f, -0.4f, 0);

        }
    }

    void MoveTowardPlayer()
    {
        // Don't move if attacking
        if (isAttacking)
            return;

        // Only move if there's no wall in front of us
        if (CheckIfWallInFront())
        {
            rb.linearVelocity = Vector2.zero; // Stop if a wall is in our way
            return;
        }

        // Otherwise, move horizontally toward the player
        Vector2 dir = (player.transform.position - transform.position).normalized;
        // Only the x part of the normalised direction is used, so a player 45° above moves the
        // enemy at about 0.71 × 3 ≈ 2.1 units per second.
        rb.linearVelocity = new Vector2(dir.x * moveSpeed, rb.linearVelocity.y);
    }


    void TryAttack()
    {
        if (isAttacking || attackTimer > 0 || health.isDead)
            return;

        isTryingToAttack = true;

        // Sight is checked again with the same linecast before the swing commits; if it fails,
        // neither the animation nor the coroutine starts.
        RaycastHit2D hit = Physics2D.Linecast(transform.position, player.transform.position, losMask);
        if (hit.collider != null && hit.collider.CompareTag("Player"))
        {
            if (animator != null)
            {
                animator.SetTrigger("Attack");
            }

            StartCoroutine(PerformAttack());
        }

        isTryingToAttack = false;
    }

    IEnumerator PerformAttack()
    {
        isAttacking = true;
        float elapsed = 0f;

        // A 0.3 second wind-up comes before any damage; attackActiveFrames only drives the red
        // gizmo box.
        yield return new WaitForSeconds(0.3f);

        attackActiveFrames = true;
        hitThisSwing.Clear();

        while (elapsed < attackDuration)
        {
            // The box is checked every frame of the active window; each target is hit once a swing.
            Attack();
            elapsed += Time.deltaTime;
            yield return null;
        }

        // Recovery: isAttacking stays true here, so chasing, patrolling and new attacks stay
        // blocked until the cooldown is set.
        yield return new WaitForSeconds(0.8f);
        attackTimer = attackDelay;
        attackActiveFrames = false;
        isAttacking = false;
    }

    void Attack()
    {
        if (health.isDead)
        {
            return; // Do nothing if this enemy is dead, so it stops attacking
        }

        Vector2 boxSize = new Vector2(attackRange, attackHeight);
        // A cast with zero direction and distance acts as an overlap test of an unrotated
        // attackRange × attackHeight box centred on attackTransform.
        RaycastHit2D[] hits = Physics2D.BoxCastAll(attackTransform.position, boxSize, 0, Vector2.zero, 0, attackMask);

        foreach (var hit in hits)
        {
            IDamagable damagable = hit.collider.GetComponent<IDamagable>();
            if (damagable != null && hitThisSwing.Add(damagable))
            {
                damagable.Damage(damageAmount);
            }
        }
    }

    bool CheckIfGroundInFront()
    {
        if (groundCheck == null)
        {
            // Without a probe the enemy reports no ground, which makes Update halt it instead of
            // chasing.
            return false;
        }

        RaycastHit2D hit = Physics2D.Raycast(groundCheck.position, Vector2.down, groundCheckDistance, groundMask);
        // Ground must be on groundMask and also tagged Ground; a collider on the mask without the
        // tag reads as a ledge.
        return hit.collider != null && hit.collider.CompareTag(groundTag);
    }


    // ================================
    // PATROLLING LOGIC
    // ================================
    void Patrol()
    {
        // Don't patrol while attacking
        if (isAttacking)
            return;

        // Only the x of these limits matters; with patrolRange 5 the enemy turns at spawn x ± 5.
        Vector2 leftLimit = new Vector2(startPosition.x - patrolRange, startPosition.y);
        Vector2 rightLimit = new Vector2(startPosition.x + patrolRange, startPosition.y);

        if (movingRight)
        {
            rb.linearVelocity = new Vector2(patrolSpeed, rb.linearVelocity.y);
            spriteRenderer.flipX = true;
            attackTransform.localPosition = new Vector3(0.5f, 0f, 0);
            groundCheck.localPosition = new Vector3(0.55f, -0.4f, 0);


            // The turn is decided after the velocity is set, so the new direction takes effect
            // next frame; reaching the limit, a ledge or a wall each reverse it.
            if (transform.position.x >= rightLimit.x || !CheckIfGroundInFront() || CheckIfWallInFront())
            {
                movingRight = false;
            }
        }
        else
        {
            rb.linearVelocity = new Vector2(-patrolSpeed, rb.linearVelocity.y);
            spriteRenderer.flipX = false;
            attackTransform.localPosition = new Vector3(-0.5f, 0f, 0);
            groundCheck.localPosition = new Vector3(-0.55f, -0.4f, 0);

            if (transform.position.x <= leftLimit.x || !CheckIfGroundInFront() || CheckIfWallInFront())
            {
                movingRight = true;
            }
        }
    }

    bool CheckIfWallInFront()
    {
        if (groundCheck == null)
        {
            return false;
        }

        // Raycast in the direction the enemy is facing
        Vector2 rayDirection = spriteRenderer.flipX ? Vector2.right : Vector2.left;
        // The origin sits 0.25 past the ground probe on the facing side.
        Vector2 rayOrigin = groundCheck.position + new Vector3(rayDirection.x * 0.25f, 0.2f, 0f); // Adjust height if needed
        // A wall counts only within 0.1 units past that origin, and like the ground check it must
        // be on groundMask and tagged Ground.
        float checkDistance = 0.1f; // Small range to detect obstacles

        RaycastHit2D hit = Physics2D.Raycast(rayOrigin, rayDirection, checkDistance, groundMask);
        return hit.collider != null && hit.collider.CompareTag(groundTag);
    }


    // ========== GIZMOS FOR DEBUG ==========
    void OnDrawGizmos()
    {
        if (player == null || attackTransform == null)
            return;

        if (attackActiveFrames)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(attackTransform.position, new Vector3(attackRange, attackHeight, 0));
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, player.transform.position);

        // Draw ground check ray
        if (groundCheck != null)
        {
            Vector3 start = groundCheck.position;
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(start, start + Vector3.down * groundCheckDistance);
            Gizmos.DrawWireSphere(start, 0.03f);
        }

        // Draw wall check ray
        if (groundCheck != null)
        {
            Vector2 rayDirection = spriteRenderer != null && spriteRenderer.flipX ? Vector2.right : Vector2.left;
            Gizmos.color = Color.red;
            Gizmos.DrawLine(groundCheck.position + new Vector3(rayDirection.x * 0.25f, 0.2f, 0f), groundCheck.position + new Vector3(rayDirection.x * 0.25f, 0.2f, 0f) + (Vector3)rayDirection * 0.1f);
        }
    }
}
