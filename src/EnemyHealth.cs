using UnityEngine;
using Unity.Cinemachine;   // for camera shake
using System.Collections;

/// <summary>
/// Tracks health and runs the death sequence: disable, sound, animation, effects, hit stop, shake,
/// fade, destroy.
/// </summary>
public class EnemyHealth : MonoBehaviour, IDamagable
{
    [SerializeField] private float maxHealth = 3f;
    public float currHealth;
    private CinemachineImpulseSource impulseSource;
    [SerializeField] private AudioClip deathSound; // Assign in Inspector
    private AudioSource audioSource;

    [Header("Death VFX Settings")]
    [SerializeField] private GameObject deathVFX; // Reference to the death VFX prefab

    [Header("Death Fade Settings")]
    [SerializeField] private float fadeOutDuration = 1.5f;
    [SerializeField] private float vfxLifetime = 0.2f;

    private Animator animator;
    private SpriteRenderer spriteRenderer;
    private Rigidbody2D rb;
    private Collider2D[] colliders;
    private MonoBehaviour[] scripts;

    public bool isDead = false;

    void Start()
    {
        currHealth = maxHealth;
        impulseSource = GetComponent<CinemachineImpulseSource>();
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        // Includes inactive children, so colliders on disabled child objects are turned off at
        // death as well.
        colliders = GetComponentsInChildren<Collider2D>(true);
        // Captured once at Start; behaviours added later are not disabled at death.
        scripts = GetComponents<MonoBehaviour>();
        audioSource = GetComponent<AudioSource>();

        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    public void Damage(float damageAmount)
    {
        // Ignore damage if already dead
        if (isDead) return;

        // Damage past zero is not clamped, so currHealth can go negative.
        currHealth -= damageAmount;

        // Only start the death routine if health is zero or below
        if (currHealth <= 0)
        {
            // isDead is only set inside the coroutine, which sets it before its first yield, so a
            // second hit on the same frame is still ignored.
            StartCoroutine(DeathRoutine());
        }
    }

    private IEnumerator DeathRoutine()
    {
        // Mark as dead right away to prevent multiple death routines
        isDead = true;
        FindFirstObjectByType<EnemyManager>()?.OnEnemyDied();

        // Disable colliders immediately.
        foreach (var col in colliders)
        {
            col.enabled = false;
        }

        // Disable all other scripts except this one.
        foreach (var script in scripts)
        {
            // Disabling stops Update on the other scripts, but coroutines they already started
            // keep running.
            if (script != this)
                script.enabled = false;
        }

        // Disable physics to prevent further movement and knockback.
        if (rb != null)
        {
            rb.linearVelocity = Vector2.zero;
            rb.angularVelocity = 0f;
            rb.simulated = false; // Disables physics simulation entirely.
        }

        // Play death sound
        if (deathSound != null)
        {
            // Plays at a point rather than through the local AudioSource, so the sound survives
            // the object being destroyed.
            AudioSource.PlayClipAtPoint(deathSound, transform.position);
        }

        // Play death animation
        animator?.SetTrigger("Die");

        // Spawn death VFX
        if (deathVFX != null)
        {
            GameObject vfx = Instantiate(deathVFX, transform.position, Quaternion.identity);
            StartCoroutine(FadeOutVFX(vfx, fadeOutDuration));
        }

        // Trigger hit stop effect
        HitStopController hitStop = FindFirstObjectByType<HitStopController>();
        if (hitStop != null)
        {
            // Matches the 0.15 second realtime wait below, so the shake comes after the freeze.
            hitStop.Stop(0.15f);
        }

        // Wait until hit stop finishes before shaking camera
        yield return new WaitForSecondsRealtime(0.15f);

        // Camera shake
        ScreenShakeManager.instance?.CameraShake(impulseSource);

        // Fade out enemy
        Color color = spriteRenderer.color;
        // Scaled time: if timeScale is 0 this fade never moves forward.
        for (float t = 0; t < fadeOutDuration; t += Time.deltaTime)
        {
            // Starts at full alpha whatever the sprite's alpha was before.
            color.a = Mathf.Lerp(1, 0, t / fadeOutDuration);
            spriteRenderer.color = color;
            yield return null;
        }

        // Effects started by this object are coroutines on it, so they end here; an effect that
        // lives longer than fadeOutDuration would not be destroyed.
        Destroy(gameObject);
    }

    private IEnumerator FadeOutVFX(GameObject vfx, float duration)
    {
        SpriteRenderer vfxSprite = vfx.GetComponent<SpriteRenderer>();
        if (vfxSprite == null)
        {
            // Particle and plain effects are handled the same way: kept for the duration, then
            // destroyed.
            if (vfx.GetComponent<ParticleSystem>() != null)
            {
                yield return new WaitForSeconds(duration);
                Destroy(vfx);
                yield break;
            }

            yield return new WaitForSeconds(duration);
            Destroy(vfx);
            yield break;
        }

        Color color = vfxSprite.color;
        for (float t = 0; t < duration; t += Time.deltaTime)
        {
            color.a = Mathf.Lerp(1, 0, t / duration);
            vfxSprite.color = color;
            yield return null;
        }

        Destroy(vfx);
    }
}
