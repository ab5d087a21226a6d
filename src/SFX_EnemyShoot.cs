/*
 * Plays an enemy shot sound on demand through the public Play method, with a cooldown and optional
 * random pitch on the required AudioSource, which Awake sets up for non-looping 2D playback.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SFX_EnemyShoot : MonoBehaviour
{
    [Header("Shoot SFX")]
    [SerializeField] private AudioClip shootClip;
    [Range(0f, 1f)]
    [SerializeField] private float volume = 0.5f;
    [SerializeField] private float cooldown = 0.5f;
    [SerializeField] private bool randomizePitch = true;
    [SerializeField] private Vector2 pitchRange = new Vector2(0.75f, 1.25f);

    private AudioSource src;
    /// <summary>
    /// Starting far in the past lets the first Play call pass the cooldown check.
    /// </summary>
    private float lastPlayTime = -999f;

    private void Awake()
    {
        src = GetComponent<AudioSource>();
        src.playOnAwake = false;
        src.loop = false;
        src.spatialBlend = 0f;
    }
    public void Play()
    {
        if (shootClip == null)
        {
            return;
        }
        if (Time.time - lastPlayTime < cooldown)
        {
            return;
        }
        lastPlayTime = Time.time;
        if (randomizePitch)
        {
            src.pitch = Random.Range(pitchRange.x, pitchRange.y);
        }
        else
        {
            // Pitch persists on the source, so it is reset rather than keeping an earlier random
            // value.
            src.pitch = 1f;
        }
        src.PlayOneShot(shootClip, volume);
    }
}
