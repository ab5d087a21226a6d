/*
 * Plays a dash sound when the Dash input is pressed, throttled by a cooldown and with a slight
 * random pitch. Awake configures the required AudioSource for non-looping 2D playback, Update
 * polls the input, and TryPlayDash applies the checks.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFX_Dash : MonoBehaviour
{
    [Header("Dash SFX Settings")]
    [SerializeField] private AudioClip dashClip;
    [Range(0f, 1f)]
    [SerializeField] private float volume = 0.9f;
    [Range(0f, 3f)]
    [SerializeField] private float dashCooldown = 0.5f;

    [SerializeField] private Vector2 pitchRange = new Vector2(0.98f, 1.02f);

    private AudioSource audioSrc;
    private float lastDashTime;

    private void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
        audioSrc.playOnAwake = false;
        audioSrc.loop = false;
        audioSrc.spatialBlend = 0f;
    }
    private void Update()
    {
        if (UserInput.instance.controls.Dash.Dash.WasPressedThisFrame())
        {
            TryPlayDash();
        }
    }
    private void TryPlayDash()
    {
        if (dashClip == null)
        {
            return;
        }
        // Example: with a cooldown of 0.5, a last play at 2.0 and a press at 2.3, 0.3 < 0.5, so no
        // sound plays.
        if (Time.time - lastDashTime < dashCooldown)
        {
            return;
        }
        lastDashTime = Time.time;
        audioSrc.pitch = Random.Range(pitchRange.x, pitchRange.y);
        audioSrc.PlayOneShot(dashClip, volume);
    }
}
