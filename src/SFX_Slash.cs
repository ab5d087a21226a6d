/*
 * Plays a slash sound on Attack input, or when TryPlaySlash is called from elsewhere, gated by a
 * cooldown and an assigned clip. Instead of storing the last play time, it stores the next allowed
 * time, which CanPlayNow exposes to callers.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFX_Slash : MonoBehaviour
{
    [Header("Slash SFX")]
    [SerializeField] private AudioClip slashClip;
    [Range(0f, 1f)]
    [SerializeField] private float volume = 0.9f;
    [SerializeField] private float cooldown = 0.15f;
    [SerializeField] private bool randomizePitch = true;
    [SerializeField] private Vector2 pitchRange = new Vector2(0.98f, 1.02f);

    private AudioSource audioSrc;
    private float nextPlayableTime;

    public bool CanPlayNow => Time.time >= nextPlayableTime;

    private void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
        audioSrc.playOnAwake = false;
        audioSrc.loop = false;
        audioSrc.spatialBlend = 0f;
    }

    private void Update()
    {
        if (UserInput.instance.controls.Attack.Attack.WasPressedThisFrame())
        {
            TryPlaySlash();
        }        
    }

    public void TryPlaySlash()
    {
        if (!CanPlayNow || slashClip == null)
        {
            return;
        }
        if (randomizePitch)
        {
            audioSrc.pitch = Random.Range(pitchRange.x, pitchRange.y);
        }
        else
        {
            audioSrc.pitch = 1f;
        }
        audioSrc.PlayOneShot(slashClip, volume);
        // Example: with a cooldown of 0.15, a play at 1.00 allows the next one from 1.15 onward;
        // skipped calls don't move this time.
        nextPlayableTime = Time.time + cooldown;
    }
}
