/*
 * Counts Enemy-tagged objects once at Start; each OnEnemyDied call from EnemyHealth's death
 * routine lowers the count and hides doorBlock at zero.
 */
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    public GameObject doorBlock; // Assigned in the Inspector
    private int enemyCount;

    void Start()
    {
        enemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;
    }

    public void OnEnemyDied()
    {
        enemyCount--;
        if (enemyCount <= 0 && doorBlock != null)
        {
            doorBlock.SetActive(false);
        }
    }
}
