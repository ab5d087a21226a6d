/*
 * Shows a dash VFX sprite for one dash. The sprite stays invisible until dash input arrives. A
 * coroutine then detaches it, places it offset from the parent in the facing direction, makes it
 * opaque and plays the clip. Each frame it probes for Ground ahead and stops early on a hit, then
 * hides the sprite and reattaches it. The move inputs set spriteRenderer.flipX, which gives the
 * facing.
 */
using UnityEngine;
using System.Collections;

public class DashAnimationHack : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    [SerializeField] private float attackRate = 0.5f;
    private float attackTimer;
    [SerializeField] private Vector3 dashOffset = new Vector3(50f, 0f, 0f);
    private Vector3 lockedPosition;
    private Transform originalParent;
    private bool isDashing;

    [Header("VFX Animation Settings")]
    [SerializeField] private Animator animator;
    [SerializeField] private AnimationClip vfxDashClip;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        SetOpacity(0f);

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
    }

    void Update()
    {
        // Register dash input
        if (UserInput.instance.controls.Dash.Dash.WasPressedThisFrame() && Time.time >= attackTimer)
        {
            StartCoroutine(Dash());
            // attackTimer holds the earliest Time.time for the next dash; with attackRate 0.5 that
            // is 1 / 0.5 = 2 seconds after this press.
            attackTimer = Time.time + 1 / attackRate;
        }

        // Handle facing direction based on movement input
        if (UserInput.instance.controls.Move.MoveLeft.WasPressedThisFrame())
        {
            spriteRenderer.flipX = true;
            spriteRenderer.flipY = true;
        }

        if (UserInput.instance.controls.Move.MoveRight.WasPressedThisFrame())
        {
            spriteRenderer.flipX = false;
            spriteRenderer.flipY = false;
        }
    }

    private void SetOpacity(float alpha)
    {
        Color color = spriteRenderer.color;
        color.a = alpha;
        spriteRenderer.color = color;
    }

    IEnumerator Dash()
    {
        isDashing = true;

        originalParent = transform.parent;
        lockedPosition = originalParent.position;

        float dashDirection = spriteRenderer.flipX ? -1f : 1f;
        // Facing left (flipX true) with the default offset (50, 0, 0) puts the effect 50 units
        // left of the parent; y and z are never mirrored.
        Vector3 dashOffsetPosition = lockedPosition + new Vector3(dashOffset.x * dashDirection, dashOffset.y, dashOffset.z);

        // Detached so the effect holds its world position while the parent keeps moving during the
        // dash.
        transform.SetParent(null);
        transform.position = dashOffsetPosition;
        SetOpacity(1f);

        // Play the dash animation clip if available
        if (animator != null)
        {
            if (vfxDashClip != null)
            {
                animator.Play(vfxDashClip.name, -1, 0f);
            }
            else
            {
                // Fallback to a trigger if the clip isn’t specified
                animator.SetTrigger("PlayDash");
            }
        }

        float elapsed = 0f;
        float maxDuration = vfxDashClip != null ? vfxDashClip.length : 0.2f;

        while (elapsed < maxDuration)
        {
            elapsed += Time.deltaTime;
            float progress = Mathf.Clamp01(elapsed / maxDuration);
            // Direction is read again every frame, so turning mid-dash swings the probe. Its
            // origin sweeps from the parent's start point toward 6 units ahead as progress goes
            // from 0 to 1, and it casts 1.5 units forward against the Ground layer.
            Vector2 direction = spriteRenderer.flipX ? Vector2.left : Vector2.right;

            RaycastHit2D hit = Physics2D.Raycast(
                Vector3.Lerp(lockedPosition, lockedPosition + new Vector3(direction.x * 6f, direction.y, 0), progress),
                direction,
                1.5f,
                LayerMask.GetMask("Ground")
            );

            if (hit.collider != null)
            {
                break;
            }

            yield return null;
        }


        SetOpacity(0f);
        transform.SetParent(originalParent);

        isDashing = false;
    }
}
