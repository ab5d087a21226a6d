using System.Collections;
using UnityEngine;

/// <summary>
/// Aims at the player when in sight and in range, plays an attack trigger, waits, then fires one
/// bullet per cycle.
/// </summary>
public class EnemyShoot : MonoBehaviour
{
    [Header("Shooting Times")]
    public float firstShotTimer = 4f;
    /// <summary>
    /// Compared against the weighted distance in HandleShooting, not the true distance.
    /// </summary>
    public float losDistance = 10f; // Max distance for line-of-sight checks
    /// <summary>
    /// Overwritten with 0.2 as soon as the player is seen on either side.
    /// </summary>
    public float offsetY = 10f;     // Vertical offset for aiming the shot

    [Header("Bullet Spawn Settings")]
    public GameObject bullet;
    public Transform shotPoint;
    public float timeBetweenShots;
    private float shotTimer;

    [Header("Masks for Line of Sight Check")]
    [SerializeField] private LayerMask losMask;

    private SpriteRenderer spriteRenderer;
    public float offsetX;
    private SFX_EnemyShoot sfxShoot;
    private GameObject Player;

    [Header("Animation Settings")]
    [SerializeField] private Animator animator;

    [Header("Gunfire VFX Settings")]
    [SerializeField] private GameObject gunfireVFX;
    [SerializeField] private float vfxLifetime = 0.2f;

    private EnemyHealth health;

    // Prevents calling the Attack animation trigger repeatedly
    private bool isFiring = false;

    void Start()
    {
        // Initialize the shot timer to the first shot interval.
        shotTimer = firstShotTimer;

        // Looked up once; if no player exists at Start, this enemy never shoots.
        Player = GameObject.FindGameObjectWithTag("Player");
        spriteRenderer = GetComponent<SpriteRenderer>();
        sfxShoot = GetComponent<SFX_EnemyShoot>();
        health = GetComponent<EnemyHealth>();

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    void Update()
    {
        if (Player != null)
        {
            // Check if there's a clear line-of-sight (LoS) to the player
            RaycastHit2D hit = Physics2D.Linecast(shotPoint.position, Player.transform.position, losMask);

            float deltaX = Player.transform.position.x - shotPoint.position.x;
            // When sight is blocked, facing and offsets keep their last values.
            if (deltaX > 0 && hit.collider != null && hit.collider.CompareTag("Player"))
            {
                spriteRenderer.flipX = true;
                // The muzzle is placed at shotPoint minus the offset, so -0.78 puts it 0.78 to the
                // right.
                offsetX = -0.78f; // Shoot towards the right
                offsetY = 0.2f;
            }
            else if (deltaX < 0 && hit.collider != null && hit.collider.CompareTag("Player"))
            {
                spriteRenderer.flipX = false;
                offsetX = 0.78f;  // Shoot towards the left
                offsetY = 0.2f;
            }

            HandleShooting();
        }
    }

    void HandleShooting()
    {
        // Check LoS for the shoot decision
        RaycastHit2D hit = Physics2D.Linecast(shotPoint.position,
                                              Player.transform.position, losMask);

        // Compute a simplified distance (Manhattan-like)
        Vector3 distanceV = Player.transform.position - shotPoint.position;
        // Vertical distance weighs 1.5×: a player 4 right and 2 up scores 4 + 3 = 7.
        float simpleDistance = Mathf.Abs(distanceV.x) + Mathf.Abs(distanceV.y) * 1.5f;

        // If the player is within losDistance and LoS is clear:
        if (simpleDistance < losDistance && hit.collider != null && hit.collider.CompareTag("Player"))
        {
            // Only start the firing routine once
            if (!isFiring)
            {
                // Play the attack animation as soon as we begin aiming/firing
                if (animator != null)
                {
                    animator.SetTrigger("Attack");
                }
                // isFiring is set on the coroutine's first step, which runs right away, so this
                // happens once per cycle.
                StartCoroutine(DelayedFire());
            }
            else
            {
                // Otherwise just count down shotTimer in case some older code uses it
                shotTimer -= Time.deltaTime;
            }
        }
        else
        {
            // If we can't see the player, reset the shot timer
            shotTimer = firstShotTimer;
        }
    }

    IEnumerator DelayedFire()
    {
        isFiring = true; // Mark that we are in the firing routine

        // Calculate initial orientation
        Vector3 dir = Player.transform.position - shotPoint.position;
        float angleBetween = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion bulletOrientation = Quaternion.Euler(0f, 0f, angleBetween);

        // Pause for a second, allowing the player to move out of range
        yield return new WaitForSeconds(1f);

        // Re-check line of sight for final decision
        RaycastHit2D hit = Physics2D.Linecast(shotPoint.position, Player.transform.position, losMask);
        // If sight is lost by now, the bullet still fires at the earlier angle, which has no
        // offset.
        if (hit.collider != null && hit.collider.CompareTag("Player"))
        {
            // The aim uses +offset while the spawn uses -offset, so the direction is measured from
            // the muzzle point.
            dir = Player.transform.position - shotPoint.position + new Vector3(offsetX, offsetY, 0);
            angleBetween = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            bulletOrientation = Quaternion.Euler(0f, 0f, angleBetween);
        }

        // The death check happens after the wait, so an enemy killed during wind-up does not fire.
        if (!health.isDead)
        {
            // Now actually spawn the bullet
            if (gunfireVFX != null)
            {
                GameObject vfxInstance = Instantiate(gunfireVFX,
                                                     shotPoint.position - new Vector3(offsetX, offsetY, 0),
                                                     bulletOrientation);
                Destroy(vfxInstance, vfxLifetime);
            }

            Instantiate(bullet,
                        shotPoint.position - new Vector3(offsetX, offsetY, 0),
                        bulletOrientation);
        }

        if (sfxShoot != null && !health.isDead)
        {
            sfxShoot.Play();
        }

        // Cooldown for however many seconds you want (1f here)
        yield return new WaitForSeconds(1f);

        // Restore the normal shotTimer
        shotTimer = timeBetweenShots;
        isFiring = false;
    }

    // ========== GIZMOS FOR DEBUG ==========
    void OnDrawGizmos()
    {
        if (Player != null)
        {
            var hit = Physics2D.Linecast(shotPoint.position,
                                         Player.transform.position, losMask);

            Vector3 distanceV = Player.transform.position - shotPoint.position;
            float simpleDistance = Mathf.Abs(distanceV.x) + Mathf.Abs(distanceV.y) * 1.5f;

            // This gizmo does not check the Player tag, so it can draw when the line is blocked by
            // something else.
            if (simpleDistance < losDistance && hit.collider != null)
            {
                // Debug line from shotPoint to player
                Debug.DrawLine(shotPoint.position, Player.transform.position, Color.red);
            }
        }
    }
}
