using UnityEngine;
using System.Collections;

/// <summary>
/// Freezes the game for a moment on a heavy hit, then lets time run again.
/// </summary>
public class HitStopController : MonoBehaviour
{
    private bool isStopped;

    public void Stop(float duration)
    {
        // A stop while frozen is ignored, so overlapping hits do not stretch the freeze.
        if (isStopped) return;
        StartCoroutine(StopRoutine(duration));
    }

    private IEnumerator StopRoutine(float duration)
    {
        isStopped = true;
        Time.timeScale = 0f;
        // Real time, since scaled time stands still while timeScale is 0.
        yield return new WaitForSecondsRealtime(duration);
        Time.timeScale = 1f;
        isStopped = false;
    }
}
