/*
 * Spawns copies of an enemy prefab around the object tagged Player once StartSpawning is called,
 * capped at maxEnemiesAlive live instances. One coroutine waits 30 s, then tries to spawn at
 * random intervals. Another prunes destroyed enemies from the tracking list every 2 s. Spawn
 * points prefer places the main camera cannot see, with a fallback point near the player when none
 * is found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_EnemySpawner : MonoBehaviour
{
    [Header("Enemy Settings")]
    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private LayerMask groundLayer;

    [SerializeField] private int maxEnemiesAlive = 10;

    [Header("Spawn Timing")]
    [SerializeField] private float minSpawnInterval = 2f;
    [SerializeField] private float maxSpawnInterval = 5f;
    [SerializeField] private float spawnChance = 0.7f;

    [Header("Spawn Area")]
    [SerializeField] private float minSpawnDistanceFromPlayer = 8f;
    [SerializeField] private float maxSpawnDistanceFromPlayer = 25f;
    [SerializeField] private bool spawnOffScreen = true;

    private Transform playerTransform;
    private Camera mainCamera;
    private List<GameObject> spawnedEnemies = new List<GameObject>();

    void Start()
    {
        // Find player
        playerTransform = GameObject.FindGameObjectWithTag("Player")?.transform;

        // Both references are needed by the spawn search, so a missing one disables the component
        // and stops Start early.
        if (playerTransform == null)
        {
            Debug.LogError("Player not found! Make sure your player has the 'Player' tag.");
            enabled = false;
            return;
        }

        mainCamera = Camera.main;
        if (mainCamera == null)
        {
            Debug.LogError("Main camera not found!");
            enabled = false;
            return;
        }
    }

    /// <summary>
    /// Each call starts a new pair of coroutines, so calling it twice runs two spawn loops at once.
    /// </summary>
    public void StartSpawning()
    {
        StartCoroutine(SpawnCycle());
        StartCoroutine(CleanupDeadEnemies());
    }

    private IEnumerator SpawnCycle()
    {
        yield return new WaitForSeconds(30);

        while (true)
        {
            // With the defaults a roll happens every 2 to 5 seconds and succeeds 70% of the time.
            float waitTime = Random.Range(minSpawnInterval, maxSpawnInterval);
            yield return new WaitForSeconds(waitTime);

            if (Random.value <= spawnChance)
            {
                TrySpawnEnemy();
            }
        }
    }

    private void TrySpawnEnemy()
    {

        // Destroyed enemies compare equal to null in Unity, so pruning first makes the cap count
        // only live ones.
        CleanupNullReferences();

        if (spawnedEnemies.Count >= maxEnemiesAlive)
        {
            return;
        }

        Vector3? spawnPosition = FindValidSpawnPosition();
        // Only when no valid position was found is a point within a sphere of the player, up to
        // maxSpawnDistanceFromPlayer, used instead.
        if (spawnPosition == null)
        {
            float spawnDistanceFromPlayer = Random.Range(minSpawnDistanceFromPlayer, maxSpawnDistanceFromPlayer);
            // This fallback keeps the full 3D offset and skips the on-screen test.
            spawnPosition = playerTransform.position + (spawnDistanceFromPlayer * Random.insideUnitSphere);
        }

        // Spawned as children of the spawner, with no rotation.
        GameObject enemy = Instantiate(enemyPrefab, spawnPosition.Value, Quaternion.identity, transform);

        // Add to tracking list
        spawnedEnemies.Add(enemy);
    }

    private Vector3? FindValidSpawnPosition()
    {

        // Try multiple times to find a valid position
        for (int attempt = 0; attempt < 10; attempt++)
        {
            // A radius drawn between the two distances scales a random point inside the unit
            // sphere, and the height is then set to the player's.
            float distance = Random.Range(minSpawnDistanceFromPlayer, maxSpawnDistanceFromPlayer);

            Vector3 potentialSpawn = playerTransform.position + (distance * Random.insideUnitSphere);
            potentialSpawn.y = playerTransform.position.y;

            // Check if position is off-screen (optional)
            if (spawnOffScreen)
            {
                // Viewport x and y in 0..1 with z > 0 mean visible; points behind the camera,
                // where z ≤ 0, count as off-screen.
                Vector3 viewportPoint = mainCamera.WorldToViewportPoint(potentialSpawn);
                // If the point is within camera view (0-1 in viewport space), it's on screen
                bool isOnScreen = viewportPoint.x >= 0 && viewportPoint.x <= 1 &&
                                 viewportPoint.y >= 0 && viewportPoint.y <= 1 &&
                                 viewportPoint.z > 0;

                if (isOnScreen)
                {
                    continue; // Try again if the point is on screen
                }
            }
            // Returns the first accepted point; when spawnOffScreen is false, that is always the
            // first attempt.
            return potentialSpawn;
        }

        // Could not find valid spawn position after several attempts
        return null;
    }

    /// <summary>
    /// Walks backwards so RemoveAt does not shift an unvisited element into the current index.
    /// </summary>
    private void CleanupNullReferences()
    {
        // Clean up any null references in our list
        for (int i = spawnedEnemies.Count - 1; i >= 0; i--)
        {
            if (spawnedEnemies[i] == null)
            {
                spawnedEnemies.RemoveAt(i);
            }
        }
    }

    private IEnumerator CleanupDeadEnemies()
    {
        // One WaitForSeconds object is reused for every pass of the loop.
        WaitForSeconds wait = new WaitForSeconds(2f);
        
        while (true)
        {
            CleanupNullReferences();
            yield return wait;
        }
    }

    // Draw spawn zone visualization
    void OnDrawGizmosSelected()
    {
        if (playerTransform == null)
        {
            // Looked up here too because gizmos can be drawn in the editor before Start has run.
            playerTransform = GameObject.FindGameObjectWithTag("Player")?.transform;
            if (playerTransform == null) return;
        }

        // Draw inner circle (minimum spawn distance)
        Gizmos.color = new Color(1, 0, 0, 0.2f);
        Gizmos.DrawWireSphere(playerTransform.position, minSpawnDistanceFromPlayer);

        // Draw outer circle (maximum spawn distance)
        Gizmos.color = new Color(0, 1, 0, 0.2f);
        Gizmos.DrawWireSphere(playerTransform.position, maxSpawnDistanceFromPlayer);
    }

    // Force spawn method
    public void ForceSpawn()
    {
        TrySpawnEnemy();
    }

    /// <summary>
    /// Destroys the tracked enemies that still exist and empties the list; the spawn coroutines
    /// keep running.
    /// </summary>
    public void ClearAllEnemies()
    {
        foreach (GameObject enemy in spawnedEnemies)
        {
            if (enemy != null)
            {
                Destroy(enemy);
            }
        }
        spawnedEnemies.Clear();
    }
}
