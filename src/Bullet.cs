/*
 * Moves a projectile along its local right axis each frame and destroys it after three seconds or
 * on impact. Start ignores collisions with every Enemy-tagged object present at that moment, so
 * the bullet passes through its shooters. Deflect restores those collisions once, reverses travel
 * and flips the sprite. The hasBeenDeflected flag then decides in OnCollisionEnter2D whether the
 * Player or an Enemy takes damage.
 */
using UnityEngine;

public class Bullet : MonoBehaviour, IDeflectable
{
    public float speed;
    public float lifeTime;
    private Rigidbody2D rb2d;
    private SpriteRenderer spriteRenderer;

    public float damageAmount = 1f;

    private bool hasBeenDeflected = false;

    [Header("Audio Settings")]
    [SerializeField] private AudioClip deflectSound;
    [SerializeField] private float deflectVolume = 1.0f;
    private AudioSource audioSource;


    // Start is called before the first frame update
    void Start()
    {
        // Lifetime is fixed at 3 seconds here; a collision can destroy the object earlier.
        Invoke("DestroyBullet", 3);
        rb2d = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();

        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.playOnAwake = false;
        audioSource.loop = false;
        Collider2D bulletCol = GetComponent<Collider2D>();

        // Only objects tagged Enemy when Start runs are matched here.
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Collider2D enemyCol = enemy.GetComponent<Collider2D>();
            if (enemyCol != null)
            {
                Physics2D.IgnoreCollision(bulletCol, enemyCol, true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.right * speed * Time.deltaTime;
    }
    private void DestroyBullet()
    {
        Destroy(gameObject);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        string tag = col.gameObject.tag;
        if (tag == "Ground")
        {
            DestroyBullet();
            return;
        }

        // Before a deflection the bullet hurts the Player; afterwards only Enemy hits count, and
        // any other tag leaves the bullet alive.
        if (tag == "Player" && !hasBeenDeflected)
        {
            col.gameObject.GetComponent<IDamagable>()?.Damage(damageAmount);
            DestroyBullet();
            return;
        }
        if (tag == "Enemy" && hasBeenDeflected)
        {
            col.gameObject.GetComponent<IDamagable>()?.Damage(damageAmount);
            DestroyBullet();
            return;
        }
    }

    public void Deflect(Vector2 direction)
    {
        // This guard makes Deflect act once per bullet, so repeated parries don't flip its
        // direction back.
        if (hasBeenDeflected) { return; }
        hasBeenDeflected = true;

        Collider2D bulletCol = GetComponent<Collider2D>();
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Collider2D enemyCol = enemy.GetComponent<Collider2D>();
            if (enemyCol != null)
            {
                Physics2D.IgnoreCollision(bulletCol, enemyCol, false);
            }
        }

        if (deflectSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(deflectSound, deflectVolume);
        }

        // Update moves along transform.right times speed, so negating speed reverses travel
        // without rotating the object.
        speed = -speed;
        spriteRenderer.flipX = !spriteRenderer.flipX;
        FindFirstObjectByType<HitStopController>()?.Stop(0.15f);
    }
}
