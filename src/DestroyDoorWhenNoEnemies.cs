using UnityEngine;

/// <summary>
/// Removes its own object once the tagged enemy count falls to the threshold or below.
/// </summary>
public class DestroyDoorWhenNoEnemies : MonoBehaviour
{
    [SerializeField] private string enemyTag = "Enemy";
    [SerializeField] private int numEnemiesLefttoOpenDoor;

    [SerializeField] private float checkInterval = 0.5f;
    private float checkTimer;

    private void Update()
    {
        // Countdown timer to avoid calling FindGameObjects every frame
        checkTimer -= Time.deltaTime;
        // checkTimer starts at 0, so the check runs on the first frame too.
        if (checkTimer <= 0f)
        {
            checkTimer = checkInterval; // reset timer
            CheckEnemies();
        }
    }

    private void CheckEnemies()
    {
        // Find all GameObjects with the enemy tag
        GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);

        // If few enough enemies remain, destroy this door
        if (enemies.Length <= numEnemiesLefttoOpenDoor)
        {
            Destroy(gameObject);
        }
    }
}
