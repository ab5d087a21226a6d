/*
 * Plays a jump sound when the Jump input is pressed, skipping presses within jumpCooldown seconds
 * of the last played one and varying the pitch slightly. Awake prepares the required AudioSource
 * for non-looping 2D playback before Update starts polling.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFX_Jump : MonoBehaviour
{
    [Header("Jump SFX Settings")]
    [SerializeField] private AudioClip jumpClip;
    [Range(0f, 1f)]
    [SerializeField] private float volume = 0.9f;
    [Range(0f, 3f)]
    [SerializeField] private float jumpCooldown = 0.2f;

    [SerializeField] private Vector2 pitchRange = new Vector2(0.95f, 1.05f);

    private AudioSource audioSrc;
    private float lastJumpTime;

    private void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
        audioSrc.playOnAwake = false;
        audioSrc.loop = false;
        audioSrc.spatialBlend = 0f;
    }

    private void Update()
    {
        if (UserInput.instance.controls.Jump.Jump.WasPressedThisFrame())
        {
            TryPlayJump();
        }        
    }

    private void TryPlayJump()
    {
        if (jumpClip == null)
        {
            return;
        }
        if (Time.time - lastJumpTime < jumpCooldown)
        {
            return;
        }
        lastJumpTime = Time.time;
        // The pitch stays set on this AudioSource, so it also applies to anything else played
        // through it until it is changed.
        audioSrc.pitch = Random.Range(pitchRange.x, pitchRange.y);
        audioSrc.PlayOneShot(jumpClip, volume);
    }
}
