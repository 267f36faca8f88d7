/*
 * Runs the wave sequence. StartNextWave starts a coroutine that waits timeBetweenWaves, clears
 * previewed paths, spawns the current WaveData group by group, then waits until AreAllEnemiesDead
 * reports the wave over before advancing currentWaveIndex. Each enemy goes to a fixed portal group
 * when its data names one, otherwise to a group drawn by weight. activeEnemies counts spawns up
 * and EnemyDied counts deaths down. AreAllEnemiesDead both tests and acts: when true it switches
 * the phase to Mining, and on the last wave outside the tutorial it shows game over.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class WaveManager : MonoBehaviour
{
    /// <summary>
    /// Every Awake sets this field, while the Instance property is set only by the first; a
    /// duplicate is destroyed but has already written this field.
    /// </summary>
    public static WaveManager instance;
    public pathView path;


    public WaveData[] Waves;
    public EnemyIconsDatabase iconsDatabase;
    public EnemyLocsDatabase enemyNamesLoc;

    public Transform[] ropeGoblinSpawnPoints;

    /// <summary>
    /// Copy of spawnPointGroups made in Awake; the weighted portal draw reads this list.
    /// </summary>
    private List<SpawnPointGroup> activeSpawnGroups = new();

    [Header("Spawn Points per Wave")]
    public SpawnPointGroup[] spawnPointGroups;

    public static WaveManager Instance { get; private set; }

    public int currentWaveIndex = 0;
    public float timeBetweenWaves = 5f;

    public bool isSpawning = false;
    public int activeEnemies = 0;
    public GameObject spawnParticlePrefab;

    public int totalEnemiesKilled = 0;


    [Serializable]
    public class SpawnPointGroup
    {
        public Transform[] spawnPoints;
        /// <summary>
        /// Used as a relative weight by GetRandomPortalByPercentage, so the values need not sum to
        /// 100.
        /// </summary>
        [Range(0, 100)] public int spawnPercentage; // chance in percent (0-100)
    }
    public bool autoStartNextWave = true;
    public bool IsWave = false;
    public static event Action<int> OnWaveStarted;
    public HoverAction portalHoverAction;

    [SerializeField] private List<WaveIconFollower> incomingWaveUIs;
    void Awake()
    {
        instance = this;
        if (Instance == null)
        {
            Instance = this;
            activeSpawnGroups.AddRange(spawnPointGroups);
        }
        else
        {
            Debug.LogWarning("Multiple instances of CollectorBase detected. Destroying duplicate.");
            Destroy(gameObject);
        }
    }
    public void StartDrawLine()
    {
        DrawPathPreviews(Waves[currentWaveIndex]);
    }
    IEnumerator StartWaveRoutine()
    {

        UpdateWaveText();
        IsWave = true;
        while (currentWaveIndex < Waves.Length)
        {
            yield return new WaitForSeconds(timeBetweenWaves);
            removePathLine();
            // If a spawn is still running, this pass only waits for its enemies to die.
            if (!isSpawning)
            {
                yield return StartCoroutine(SpawnWave(Waves[currentWaveIndex]));
            }

            // Wait until all enemies are dead
            yield return new WaitUntil(() => AreAllEnemiesDead());

            // Advanced only after AreAllEnemiesDead has returned true, which already switched the
            // phase to Mining.
            currentWaveIndex++; // Move to next wave

            // With autoStartNextWave false, one call runs one wave; otherwise waves chain, each
            // one after the previous is cleared.
            if (!autoStartNextWave || currentWaveIndex >= Waves.Length)
                break;

        }
    }
    public void removePathLine()
    {
        foreach (pathView path in drawnPaths)
        {
            StartCoroutine(path.ClearPath());
        }
    }
    void UpdateWaveText()
    {
        // Shown one-based: index 0 of 10 waves reads "1/10" after the translated label.
        UIManager.waveCounter.text = LocalizationManager.GetTranslation("GamePlay/wave") + ": " + (currentWaveIndex + 1).ToString() + "/" + Waves.Length.ToString();
    }
    private List<pathView> drawnPaths = new List<pathView>(); // Store spawned pathViews for cleanup later
    /// <summary>
    /// Only enemies with a valid fixed portal get a preview, drawn on every spawn point of that
    /// group.
    /// </summary>
    void DrawPathPreviews(WaveData waveData)
    {
        foreach (EnemySpawnData enemyData in waveData.enemies)
        {

            // If a specific portal index is set, use it
            if (enemyData.fixedPortalIndex >= 0 && enemyData.fixedPortalIndex < spawnPointGroups.Length)
            {
                SpawnPointGroup group = spawnPointGroups[enemyData.fixedPortalIndex];

                for (int i = 0; i < group.spawnPoints.Length; i++)
                {
                    var pathComponent = group.spawnPoints[i].gameObject.GetComponent<pathView>();
                    if (pathComponent != null)
                    {
                        pathComponent.StartDrowPath();
                        drawnPaths.Add(pathComponent); // Store the pathView for cleanup later
                    }
                }
            }
        }
    }

    IEnumerator SpawnWave(WaveData waveData)
    {
        isSpawning = true;

        foreach (EnemySpawnData enemyData in waveData.enemies)
        {
            // Create list with `count` instances of the same prefab
            List<EnemyBase> sameEnemyList = new List<EnemyBase>();
            for (int i = 0; i < enemyData.count; i++)
            {
                sameEnemyList.Add(enemyData.enemyPrefab);
            }

            // Optional: shuffle the list to spawn in random order
            for (int i = 0; i < sameEnemyList.Count; i++)
            {
                // Fisher–Yates: the int Range excludes its maximum, so each slot swaps with itself
                // or a later slot.
                int rnd = UnityEngine.Random.Range(i, sameEnemyList.Count);
                (sameEnemyList[i], sameEnemyList[rnd]) = (sameEnemyList[rnd], sameEnemyList[i]);
            }

            // Spawn each enemy in the list
            foreach (var enemyPrefab in sameEnemyList)
            {
                // Spawning holds while the game is paused, and in the tutorial also while it is at
                // step 32.
                yield return new WaitWhile(() => PauseMenuManager.GameIsPause);

                if (TutorialManager.Instance != null)
                {
                    yield return new WaitWhile(() => TutorialManager.CurrentStepNumber == 32);
                }

                SpawnEnemy(enemyPrefab, enemyData.fixedPortalIndex);

                // spawnDelay separates enemies of one entry; spawnInterval below follows the whole
                // entry.
                yield return new WaitForSeconds(enemyData.spawnDelay); // Wait before spawning next enemy
            }

            yield return new WaitForSeconds(enemyData.spawnInterval); // Wait before spawning next enemy
        }
        // isSpawning stays true through every wait, so AreAllEnemiesDead cannot end the wave
        // mid-spawn even when all spawned enemies are already dead.
        isSpawning = false;
    }
    void SpawnEnemy(EnemyBase enemyPrefab, int fixedPortalIndex = -1)
    {


        if (enemyPrefab == null)
        {
            Debug.LogWarning("WaveManager: Missing enemy prefab!");
            return;
        }
        SpawnPointGroup selectedGroup;

        if (fixedPortalIndex >= 0 && fixedPortalIndex < spawnPointGroups.Length)
        {
            // Use forced portal
            selectedGroup = spawnPointGroups[fixedPortalIndex];
        }
        else
        {
            // Use random portal
            selectedGroup = GetRandomPortalByPercentage();
        }

        // Range(0, Length) excludes Length, so the index is always valid for a non-empty group.
        Transform portalPoint = selectedGroup.spawnPoints[UnityEngine.Random.Range(0, selectedGroup.spawnPoints.Length)];

        // Spawn the new particle (if assigned)
        if (spawnParticlePrefab != null)
        {
            GameObject particleInstance = Instantiate(spawnParticlePrefab, portalPoint.position, Quaternion.identity);
            Destroy(particleInstance, 2f);
        }

        // Spawn the enemy
        EnemyBase enemy;
        // Rope enemies use ropeGoblinSpawnPoints instead and are turned 180° about y; the particle
        // still plays at the portal.
        if (enemyPrefab is RopeEnemy)
        {
            enemy = Instantiate(enemyPrefab, ropeGoblinSpawnPoints[UnityEngine.Random.Range(0, ropeGoblinSpawnPoints.Length)].position, Quaternion.identity);
            enemy.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            enemy = Instantiate(enemyPrefab, portalPoint.position, Quaternion.identity);
        }
        if (TutorialManager.Instance != null)
        {
            // In the tutorial, three enemy names each trigger their own event, an outline on the
            // enemy and a call to PauseGame.
            if (enemyPrefab.enemyName == "MagnetEnemy")
            {
                TutorialManager.Instance.OnEventTriggered("MagnetGoblin");
                enemy.GetComponent<Outline>().enabled = true;
                PauseMenuManager.Instance.PauseGame(3, true);
            }
            else if (enemyPrefab.enemyName == "PoliceEnemy")
            {
                TutorialManager.Instance.OnEventTriggered("PoliceGoblin");
                enemy.GetComponent<Outline>().enabled = true;
                PauseMenuManager.Instance.PauseGame(3, true);
            }
             else if (enemyPrefab.enemyName == "MagEnemy")
            {
                TutorialManager.Instance.OnEventTriggered("ShieldGoblin");
                enemy.GetComponent<Outline>().enabled = true;
                PauseMenuManager.Instance.PauseGame(3, true);
            }
            
        }

        activeEnemies++;
    }

    public async void EnemyDied()
    {
        // Decremented without a floor; AreAllEnemiesDead treats any value at or below 0 as clear.
        activeEnemies--;
        totalEnemiesKilled++;

        // Unity's bool conversion skips the call when no AchievementsManager exists.
        if (AchievementsManager.Instance)
        {
            AchievementsManager.Instance.UnlockSteamAchievement("NEW_ACHIEVEMENT_1_1");
        }

        // Checks again half a second after each death, but outside the tutorial only and only
        // while the same wave runs. This runs off the main loop timing and ignores pause.
        int waveIndex = currentWaveIndex;
        await System.Threading.Tasks.Task.Delay(500);
        if (waveIndex == currentWaveIndex && PhaseManager.Instance.currentPhase != PhaseManager.Phase.Mining)
        {
            if (TutorialManager.Instance == null)
                AreAllEnemiesDead();
        }
    }

    public bool AreAllEnemiesDead()
    {
        if (!isSpawning && activeEnemies <= 0)
        {
            IsWave = false;

            // The index is not yet advanced here, so +1 detects the final wave: with 5 waves,
            // index 4 triggers game over.
            if (currentWaveIndex + 1 >= Waves.Length)
            {
                if (TutorialManager.Instance == null)
                    GameOverManager.Instance.ShowGameOverUI(true);
            }

            PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Mining);
            if (TutorialManager.Instance != null)
                TutorialManager.Instance.OnEventTriggered("WaveFinish");

            return true;
        }
        return false;
    }
    public void StartNextWave()
    {
        if (!isSpawning && currentWaveIndex < Waves.Length)
        {
            // Cleared so counts left from an earlier wave do not carry into this one.
            activeEnemies = 0;
            StartCoroutine(StartWaveRoutine());
            // Fires as soon as the coroutine starts, before the first timeBetweenWaves wait.
            OnWaveStarted?.Invoke(currentWaveIndex);
        }
    }

    public void HideWaveText()
    {
        UIManager.waveCounter.enabled = false;
    }

    public void ShowWaveText()
    {
        UIManager.waveCounter.enabled = true;
    }

    private SpawnPointGroup GetRandomPortalByPercentage()
    {
        int totalPercentage = 0;
        foreach (var group in activeSpawnGroups)
        {
            totalPercentage += group.spawnPercentage;
        }

        // Weights 50, 30 and 20 total 100; a roll of 65 fails the first group, drops to 15, and
        // picks the second.
        int randomValue = UnityEngine.Random.Range(0, totalPercentage);

        foreach (var group in activeSpawnGroups)
        {
            if (randomValue < group.spawnPercentage)
            {
                return group;
            }
            randomValue -= group.spawnPercentage;
        }

        // Reached only when every weight is 0 or the list is empty, since Range(0, 0) returns 0
        // and no group then passes.
        return spawnPointGroups[UnityEngine.Random.Range(0, spawnPointGroups.Length)];

    }

    public void SetIncomingWave(WaveIconFollower waveIconFollower)
    {
        incomingWaveUIs.Add(waveIconFollower); 
    }

    public void UpdateIncomingWave()
    {
        Debug.LogError("Update Incoming Wave ! with " + incomingWaveUIs.Count);
        for (int i = 0; i < incomingWaveUIs.Count; i++)
        {
            // Forces the Preparing view on every registered icon whatever the current phase.
            incomingWaveUIs[i].SetTheWaveInfo(PhaseManager.Phase.Preparing);
        }
    }
}
