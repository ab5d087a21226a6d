using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Polls the scene for objects tagged "Enemy" on a timer and shows the count; can remove its own
/// object once the count reaches zero.
/// </summary>
public class CountEnemies : MonoBehaviour
{
    [Header("UI Elements")]
    [SerializeField] private TMP_Text enemyCountTMP;   // Optional, if you use TextMeshPro
    [SerializeField] private Text enemyCountText;      // Optional, if you use legacy UI Text

    [Header("Auto Destroy Settings")]
    [Tooltip("If true, this object will destroy itself when no enemies remain.")]
    [SerializeField] private bool destroyOnNoEnemies = true;

    [Tooltip("How often (in seconds) to update the enemy count.")]
    [SerializeField] private float updateInterval = 0.25f;
    private float timer;

    private void Update()
    {
        timer -= Time.deltaTime;
        // timer starts at 0, so the first count happens on the first frame rather than after one
        // interval.
        if (timer <= 0f)
        {
            UpdateEnemyCount();
            timer = updateInterval;  // reset timer
        }
    }

    private void UpdateEnemyCount()
    {
        // Find enemies by tag
        int enemiesRemaining = GameObject.FindGameObjectsWithTag("Enemy").Length;

        // Update the UI
        if (enemyCountTMP != null)
        {
            // TMP text wins when both are assigned; the legacy Text is only written if the TMP
            // field is empty.
            enemyCountTMP.text = $"{enemiesRemaining}";
        }
        else if (enemyCountText != null)
        {
            enemyCountText.text = $"{enemiesRemaining}";
        }

        // Check for auto-destroy
        if (destroyOnNoEnemies && enemiesRemaining == 0)
        {
            Debug.Log("All enemies defeated! Destroying " + gameObject.name);
            // This removes the whole GameObject, so any text on it disappears rather than showing
            // 0.
            Destroy(gameObject); // Destroy this UI object
        }
    }
}
