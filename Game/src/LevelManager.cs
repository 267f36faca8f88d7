/*
 * Sets up a level when its first instance wakes. It spawns the collector base and the player as
 * children at marker transforms, destroys those markers, and adds an AudioManager if none exists.
 * In Start it pairs the trap prefab list with the position list by index and spawns each pair. It
 * then destroys the position markers beyond the paired range.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }  // Singleton instance

    [Header("GameOver Settings")]
    [SerializeField] private CollectorBase collectorBasePrefab;
    [SerializeField] private Transform collectorBasePosition;

    [Header("Player Settings")]
    [SerializeField] private PlayerController playerCharacterPrefab;
    [SerializeField] private Transform playerPosition;

    [Header("Mics Settings")]
    [SerializeField] private AudioManager audioManager;

    [Header("trap Settings")]
    [SerializeField] private List<GameObject> trapPrefab;
    [SerializeField] private List<Transform> traprPosition;

    /// <summary>
    /// A duplicate is destroyed and spawns nothing; only the first spawns the player and base.
    /// </summary>
    private void Awake()
    {
        // Ensure only one instance exists (Singleton Pattern)
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogWarning("Multiple instances of LevelManager detected. Destroying duplicate.");
            Destroy(gameObject);
            return;
        }

        // Each marker is destroyed right after its spawn, so its transform is read only here.
        Instantiate(collectorBasePrefab, collectorBasePosition.position, collectorBasePosition.rotation, transform);
        Destroy(collectorBasePosition.gameObject);

        Instantiate(playerCharacterPrefab, playerPosition.position, Quaternion.identity, transform);
        Destroy(playerPosition.gameObject);

        if (AudioManager.Instance == null)
        {
            // The AudioManager is placed under this object's parent rather than under this object.
            Instantiate(audioManager, transform.parent);
        }
    }

    private void Start()
    {
        if (trapPrefab == null || traprPosition == null) return;

        // Only indexes present in both lists are paired; with 3 prefabs and 5 positions, traps
        // spawn at positions 0 to 2, and positions 3 and 4 are only removed below.
        int count = Mathf.Min(trapPrefab.Count, traprPosition.Count);

        for (int i = 0; i < count; i++)
        {
            GameObject prefab = trapPrefab[i];
            Transform spawnPoint = traprPosition[i];

            if (prefab == null || spawnPoint == null)
            {
                // A null entry skips only that index; later pairs still spawn.
                Debug.LogWarning(string.Format("LevelManager: Missing trap or position at index {0}. Skipping.", i));
                continue;
            }

            Instantiate(prefab, spawnPoint.position, spawnPoint.rotation, transform);

            // Destroy the placeholder marker
            if (spawnPoint.gameObject != null)
                Destroy(spawnPoint.gameObject);
        }

        // Clean up remaining positions with no prefab
        if (traprPosition.Count > count)
        {
            for (int i = count; i < traprPosition.Count; i++)
            {
                if (traprPosition[i] != null)
                    Destroy(traprPosition[i].gameObject);
            }
        }
    }
}
