/*
 * Runs the player's base as a scene singleton. It holds the lives counter, per-type mineral lists
 * that collectors draw from, a pickup inventory and a first-in-first-out worker build queue.
 * BuildWorker charges gold, records what was paid and enqueues a BuildTask. Update then builds one
 * task at a time, draining its progress image, and calls SpawnWorker when the timer runs out.
 * DequeueCollector takes a task back and refunds it. workersInQueue counts each type that is
 * queued or building and feeds the queue text; Start seeds it and the inventory with zeros.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Unity.VisualScripting;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CollectorBase : MonoBehaviour
{
    // Singleton instance
    public static CollectorBase Instance { get; private set; }

    /// <summary>
    /// Looked up with GetComponent on every access, so it expects that component on this same
    /// GameObject.
    /// </summary>
    private PlayerPowerSclles PowersSclles => GetComponent<PlayerPowerSclles>();

    private void Awake()
    {
        // The first instance to wake keeps Instance; any later one logs a warning and destroys its
        // whole GameObject.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.LogWarning("Multiple instances of CollectorBase detected. Destroying duplicate.");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Current lives: set to maxLives in Start and lowered by one per DamageBase call. Update sets
    /// it to -100 after making the game-over call.
    /// </summary>
    private int mainLives;
    public int maxLives = 20;

    /// <summary>
    /// Counts of stored pickups per mineral type, keyed by every enum value in Start; StoreMineral
    /// only increments keys that exist.
    /// </summary>
    public Dictionary<Mineral.MineralType, int> Inventory = new Dictionary<Mineral.MineralType, int>();
    /// <summary>
    /// AddMineral and RemoveMineral keep only the four per-type lists below, not this one.
    /// </summary>
    public List<Mineral> MineralList = new List<Mineral>();
    public List<Mineral> GoldList = new List<Mineral>();
    public List<Mineral> TechList = new List<Mineral>();
    public List<Mineral> GemList = new List<Mineral>();
    public List<Mineral> CoalList = new List<Mineral>();
    public List<Mineral> pickupsPrefab;
    public GameObject ParticleDamage;

    // Enum for Worker Types
    public enum WorkerType
    {
        Digger,
        Collector,
        Guard,
        Scout
    }

    /// <summary>
    /// Configuration for one worker type. GetCost and GetBuildTimeForUnit read cost and queueTime
    /// from the first entry with a matching type, and SpawnWorker picks one of its prefabs at
    /// random.
    /// </summary>
    [System.Serializable]
    public class Worker
    {
        public WorkerType type;
        public float queueTime; // Time to build in seconds
        public GameObject[] prefab;
        /// <summary>
        /// Rewritten at runtime by the discount methods, so it moves away from the inspector value
        /// as discounts compound.
        /// </summary>
        public int cost; // Cost to queue
        public Sprite icon;
    }

    /// <summary>
    /// Null until the first pick; GetNextAvailableMineral resumes its round-robin just after this
    /// type.
    /// </summary>
    private Mineral.MineralType? lastCollectedType = null; // Tracks the last collected type

    /// <summary>
    /// Read by GetNextAvailableMineral to decide which types collectors may be handed.
    /// </summary>
    public bool collectGold = true;
    public bool collectTech = true;
    public bool collectGem = true;
    public bool collectCoal = true;

    public Toggle toggleGold;
    public Toggle toggleTech;
    public Toggle toggleGem;
    public Toggle toggleCoal;


    /// <summary>
    /// Built totals per type, counted in SpawnWorker when a worker actually appears, not when it is
    /// queued.
    /// </summary>
    private int diggerBuiltCounter = 0;
    private int collectorBuiltCounter = 0;
    private int guardBuiltCounter = 0;
    private int scoutBuiltCounter = 0;

    //queue
    private Queue<BuildTask> buildQueue = new Queue<BuildTask>();
    /// <summary>
    /// Workers of each type that are queued or still building. BuildWorker adds one, SpawnWorker
    /// and DequeueCollector take one off, and the number is written to each type's queue text.
    /// </summary>
    private Dictionary<WorkerType, int> workersInQueue = new Dictionary<WorkerType, int>();
    /// <summary>
    /// One queued build. paid holds the gold actually charged after any discount, so
    /// DequeueCollector can refund exactly that.
    /// </summary>
    public class BuildTask
    {
        public WorkerType workerType;
        public float buildTime;
        public TextMeshProUGUI queueText;
        public Image buildProgressImage; // Reference to the progress image
        public float paid; // Gold paid for it, refunded if it is taken back

        public BuildTask(WorkerType workerType, float buildTime, TextMeshProUGUI queueText, Image buildProgressImage)
        {
            this.workerType = workerType;
            this.buildTime = buildTime;
            this.queueText = queueText;
            this.buildProgressImage = buildProgressImage;
        }
    }

    [Header("Spawn Settings")]
    [Tooltip("Drag the GameObject here where you want workers to appear")]
    [SerializeField] private Transform workerSpawnPoint;

    [SerializeField] private GameObject spawnParticlePrefab;
    [SerializeField] private float spawnAnimationDuration = 0.5f;
    [SerializeField] private Ease spawnEaseType = Ease.OutBack;


    /// <summary>
    /// Number of collectors that must spawn before collectorAchievement fires its achievement,
    /// once.
    /// </summary>
    [SerializeField] private int numberOnCollectorAchievemint = 2;

    private void Start()
    {
        // Seeds a zero count for every mineral type so StoreMineral can increment them.
        foreach (Mineral.MineralType type in System.Enum.GetValues(typeof(Mineral.MineralType)))
        {
            Inventory[type] = 0;
        }

        //queue
        workersInQueue.Add(WorkerType.Digger, 0);
        // Add throws on a duplicate key, so these lines expect the dictionary to be empty when
        // Start runs.
        workersInQueue.Add(WorkerType.Collector, 0);
        workersInQueue.Add(WorkerType.Guard, 0);
        workersInQueue.Add(WorkerType.Scout, 0);

        mainLives = maxLives;

        // Needs UIManager.Instance to exist by the time this Start runs.
        UIManager.Instance.UpdateLives();
    }

    public List<Worker> workers;

    [SerializeField] private WorkerButton workerButtonPrefab;

    [SerializeField] public Transform workerButtonContainer;

    private BuildTask currentTask = null;
    private float currentTimer = 0.0f;    
    /// <summary>
    /// Static counts of discounted builds left for diggers and collectors, shared by every
    /// instance. Each one halves a single build in BuildWorker.
    /// </summary>
    public static int hasDiggerDiscount, hasCollectorDiscount;

    /// <summary>
    /// Each discount entry point rescales the configured cost of one worker type by a player power
    /// percentage; Guard has none.
    /// </summary>
    public void CollectorDiscount(int indexInList)
    {
        setUpgradeCost(WorkerType.Collector, indexInList);

    }

    public void DiggerDiscount(int indexInList)
    {
        setUpgradeCost(WorkerType.Digger, indexInList);
    }

    public void ScoutDiscount(int indexInList)
    {
        setUpgradeCost(WorkerType.Scout, indexInList);

    }

    /// <summary>
    /// Replaces the cost with PowerValue percent of the current cost, so repeated calls compound:
    /// cost 50 at 80 becomes 40, then 32. indexInList must be a valid index into PlayerPower.
    /// </summary>
    private void setUpgradeCost(WorkerType type, int indexInList)
    {
        var oldCost = GetCost(type);

        var newCost = Percentage(oldCost, PowersSclles.PlayerPower[indexInList].power.PowerValue);
        SetNewCost(type, newCost);
    }

    /// <summary>
    /// Multiplies before dividing, in float, then rounds to the nearest int: Percentage(30, 80) is
    /// 24.
    /// </summary>
    public int Percentage(float value, int percent)
    {
        return Mathf.RoundToInt(value * percent / 100);
    }

    private bool _hasUnlockedIndustrial = false;
    private int NewCost;

    /// <summary>
    /// Returns the cost of the first Worker with this type, or 0 when none is configured.
    /// </summary>
    public int GetCost(WorkerType type)
    {
        foreach (Worker worker in workers)
        {
            if (worker.type == type) return worker.cost;
        }

        return 0;

    }

    /// <summary>
    /// Unlike GetCost, this updates every Worker entry with the type, not just the first.
    /// </summary>
    private void SetNewCost(WorkerType type, int cost)
    {
        foreach (Worker worker in workers)
        {
            if (worker.type == type)
            {
                worker.cost = cost;
            }
        }
    }

    private void Update()
    {
        // No current task, but there are tasks in the queue
        if (currentTask == null && buildQueue.Count > 0)
        {
            // Tasks run strictly one at a time in queue order. Because currentTask is cleared
            // below this check, the next task starts on the frame after the previous one spawns.
            currentTask = buildQueue.Dequeue();
            currentTimer = currentTask.buildTime;

            // Reset progress image
            currentTask.buildProgressImage.fillAmount = 0f;
            currentTask.buildProgressImage.enabled = true;
        }

        // Process the current task
        if (currentTask != null)
        {
            currentTimer -= Time.deltaTime;

            // Update progress image
            float progress = currentTimer / currentTask.buildTime;
            // Remaining time over total time, so the fill drains from full to empty: with
            // buildTime 10 and 4 seconds gone, the fill is 0.6.
            currentTask.buildProgressImage.fillAmount = Mathf.Clamp01(progress);

            // When timer completes, spawn the worker
            if (currentTimer <= 0)
            {
                // Spawns on the first frame the timer reaches zero or below; any overshoot is not
                // carried over to the next task.
                SpawnWorker(currentTask.workerType, currentTask.queueText);

                // Reset progress image
                currentTask.buildProgressImage.fillAmount = 0f;
                currentTask.buildProgressImage.enabled = false;

                currentTask = null; // Clear the current task to process the next one
            }
        }

        // Check game over condition
        if (mainLives <= 0 && mainLives != -100)
        {
            // -100 marks that the game-over call has been made, so the following frames skip this
            // branch.
            mainLives = -100;
            GameOverManager.Instance.ShowGameOverUI(false);
        }

        // Polled every frame, so ShowGameOverUI(true) is requested on each frame that the economy
        // holds at least 3 coal.
        if (EconomyManager.Instance.GetMineralAmount("Coal") >= 3)
        {
            GameOverManager.Instance.ShowGameOverUI(true);
        }

        collectorAchievement();
    }

    private void collectorAchievement()
    {
        if (_hasUnlockedIndustrial == true) return;

        // Fires once collectorBuiltCounter reaches the threshold. If AchievementManager is
        // missing, the flag stays false and the check retries on later frames.
        if (collectorBuiltCounter >= numberOnCollectorAchievemint)
        {
            if(AchievementManager.Instance != null)
            {
                AchievementManager.Instance.TriggerAchievement("Industrial Revolution");

                _hasUnlockedIndustrial = true;
            }
        }
    }


    /// <summary>
    /// Registers a mineral in its type's list so GetNextAvailableMineral can hand it out; a type
    /// outside these four cases is not listed.
    /// </summary>
    public void AddMineral(Mineral mineral)
    {
        switch (mineral.Type)
        {
            case Mineral.MineralType.Gold:
                GoldList.Add(mineral);
                break;
            case Mineral.MineralType.Tech:
                TechList.Add(mineral);
                break;
            case Mineral.MineralType.Gem:
                GemList.Add(mineral);
                break;
            case Mineral.MineralType.Coal:
                CoalList.Add(mineral);
                break;
        }
    }

    /// <summary>
    /// List.Remove drops only the first matching reference and does nothing if the mineral isn't
    /// listed.
    /// </summary>
    public void RemoveMineral(Mineral mineral)
    {
        switch (mineral.Type)
        {
            case Mineral.MineralType.Gold:
                GoldList.Remove(mineral);
                break;
            case Mineral.MineralType.Tech:
                TechList.Remove(mineral);
                break;
            case Mineral.MineralType.Gem:
                GemList.Remove(mineral);
                break;
            case Mineral.MineralType.Coal:
                CoalList.Remove(mineral);
                break;
        }
    }

    /// <summary>
    /// Hands out one free mineral per call, rotating over the allowed types so collectors spread
    /// across them, and marks it as being collected.
    /// </summary>
    public Mineral GetNextAvailableMineral()
    {
        // Create a list of mineral types that are allowed by toggles
        List<Mineral.MineralType> allowedTypes = new List<Mineral.MineralType>();
        if (collectGold) allowedTypes.Add(Mineral.MineralType.Gold);
        if (collectTech) allowedTypes.Add(Mineral.MineralType.Tech);
        if (collectGem) allowedTypes.Add(Mineral.MineralType.Gem);
        if (collectCoal) allowedTypes.Add(Mineral.MineralType.Coal);

        // If no types are allowed, return null
        if (allowedTypes.Count == 0)
        {
            return null;
        }

        // Determine the next type to collect
        int startIndex = 0;
        if (lastCollectedType.HasValue)
        {
            // Starts just after the last type picked. With Gold, Gem and Coal allowed and Gem
            // last, IndexOf gives 1 and startIndex is 2, so Coal is tried first, then Gold, then
            // Gem. If the last type is now switched off, IndexOf returns -1 and the scan starts at
            // 0.
            startIndex = (allowedTypes.IndexOf(lastCollectedType.Value) + 1) % allowedTypes.Count;
        }

        // Cycle through allowed minerals
        for (int i = 0; i < allowedTypes.Count; i++)
        {
            // Wraps around so each allowed type is tried once. A type with no free mineral is
            // skipped, and lastCollectedType changes only on a successful pick.
            int index = (startIndex + i) % allowedTypes.Count;
            Mineral.MineralType nextType = allowedTypes[index];

            switch (nextType)
            {
                case Mineral.MineralType.Gold:
                    if (TryGetAvailableMineral(GoldList, out Mineral goldMineral))
                    {
                        lastCollectedType = Mineral.MineralType.Gold;
                        return goldMineral;
                    }
                    break;
                case Mineral.MineralType.Tech:
                    if (TryGetAvailableMineral(TechList, out Mineral techMineral))
                    {
                        lastCollectedType = Mineral.MineralType.Tech;
                        return techMineral;
                    }
                    break;
                case Mineral.MineralType.Gem:
                    if (TryGetAvailableMineral(GemList, out Mineral gemMineral))
                    {
                        lastCollectedType = Mineral.MineralType.Gem;
                        return gemMineral;
                    }
                    break;
                case Mineral.MineralType.Coal:
                    if (TryGetAvailableMineral(CoalList, out Mineral coalMineral))
                    {
                        lastCollectedType = Mineral.MineralType.Coal;
                        return coalMineral;
                    }
                    break;
            }
        }

        // If no minerals are available, return null
        return null;
    }

    /// <summary>
    /// Takes the first mineral in list order that is not already claimed, and sets IsBeingCollected
    /// on it before returning so later calls skip it.
    /// </summary>
    private bool TryGetAvailableMineral(List<Mineral> list, out Mineral result)
    {
        foreach (var mineral in list)
        {
            if (!mineral.IsBeingCollected)
            {
                mineral.IsBeingCollected = true;
                result = mineral;
                return true;
            }
        }
        result = null;
        return false;
    }



    // For Resource pickups
    public void StoreMineral(Mineral.MineralType mineralType)
    {
        // Types that Start did not seed are ignored silently.
        if (Inventory.ContainsKey(mineralType))
        {
            Inventory[mineralType]++;

            // Reaching 3 stored coal makes the same ShowGameOverUI(true) call as the coal check in
            // Update.
            if (mineralType == Mineral.MineralType.Coal && Inventory[mineralType] >= 3)
            {
                GameOverManager.Instance.ShowGameOverUI(true);
            }
        }
    }

    /// <summary>
    /// Charges gold for one worker of the given type and enqueues its build. The price comes from
    /// the caller, not from the Worker list. If the price is unaffordable, nothing changes and no
    /// discount is used.
    /// </summary>
    public void BuildWorker(WorkerType type, int cost, TextMeshProUGUI workerQueueText, Image buildProgressImage)
    {
        // A discount is used up only once the build is affordable.
        float buildCost = cost;

        if (type == WorkerType.Digger && hasDiggerDiscount > 0)
        {
            // With a discount left, a cost of 40 becomes 20, and affordability is checked against
            // 20.
            buildCost = buildCost * 0.5f;
        }
        else if (type == WorkerType.Collector && hasCollectorDiscount > 0)
        {
            buildCost = buildCost * 0.5f;
        }

        if (!EconomyManager.Instance.CanAffordMineral(buildCost, 0))
        {
            // Not enough resources
            return;
        }

        // A discount is spent only when halving actually lowered the price, so a zero-cost build
        // keeps it. The else branch is reached only for collectors, the only other halved type.
        if (buildCost < cost)
        {
            if (type == WorkerType.Digger) hasDiggerDiscount--;
            else hasCollectorDiscount--;
        }

        // Hide highlights when worker is queued, prevents double-clicking
        if (TutorialManager.Instance != null)
        {
            // In a tutorial, the digger and collector buttons at indices 0 and 1 are made
            // non-interactable here.
            if (type == WorkerType.Digger)
            {
                UIManager.Instance.GetWorkerButton(0).HideHighlight();
                UIManager.Instance.GetWorkerButton(0).mainButton.interactable = false;
            }
            else if (type == WorkerType.Collector)
            {
                UIManager.Instance.GetWorkerButton(1).HideHighlight();
                UIManager.Instance.GetWorkerButton(1).mainButton.interactable = false;
            }
        }

        // Gold is spent before the task is enqueued, and paid records this same post-discount
        // amount for refunds.
        EconomyManager.Instance.SpendMineral("Gold", buildCost);
        

        // Get build time based on type
        float buildTime = GetBuildTimeForUnit(type);

        // Create a new build task
        BuildTask newTask = new BuildTask(type, buildTime, workerQueueText, buildProgressImage);
        newTask.paid = buildCost;

        // Add to the queue
        buildQueue.Enqueue(newTask);

        //queue
        if (workersInQueue.ContainsKey(type))
        {
            // Counted as soon as the task is queued and taken off only at spawn or dequeue, so the
            // queue text includes the task being built.
            workersInQueue[type] += 1;
        }
        else
        {
            workersInQueue.Add(type, 1);
        }

        // click for analytics
        AnalyticsEvents.ButtonClick("Queue " + type.ToString(), "InGameHUD");

        // Update UI
        UpdateWorkerQueueUI(type, workerQueueText);
    }


    /// <summary>
    /// Every named type reads its Worker's queueTime, which needs a Worker entry for that type. The
    /// 10-second default applies only to values outside the enum.
    /// </summary>
    private float GetBuildTimeForUnit(WorkerType workerType)
    {
        switch (workerType)
        {
            case WorkerType.Digger:
                return GetWorkerByType(workerType).queueTime;
            case WorkerType.Collector:
                return GetWorkerByType(workerType).queueTime;
            case WorkerType.Guard:
                return GetWorkerByType(workerType).queueTime;
            case WorkerType.Scout:
                return GetWorkerByType(workerType).queueTime;
            default:
                return 10; // Default build time
        }
    }

    /// <summary>
    /// Returns the first Worker with the type, or null when none exists.
    /// </summary>
    private Worker GetWorkerByType(WorkerType type)
    {
        return workers.Find(w => w.type == type);
    }

    /// <summary>
    /// Called by Update when a build finishes. It counts the spawn, instantiates a random prefab
    /// from a non-empty array at the spawn point or near the base, tweens it in, notifies the
    /// tutorial and audio, and lowers the queue count.
    /// </summary>
    private void SpawnWorker(WorkerType type, TextMeshProUGUI queueText)
    {
        // Count the number of workers built per type
        if (type == WorkerType.Digger)
        {
            diggerBuiltCounter++;
        }
        else if (type == WorkerType.Collector)
        {
            collectorBuiltCounter++;
        }
        else if (type == WorkerType.Guard)
        {
            guardBuiltCounter++;
        }
        else if (type == WorkerType.Scout)
        {
            scoutBuiltCounter++;
        }

        // Get the prefab based on type
        GameObject workerPrefab = GetWorkerByType(type).prefab[UnityEngine.Random.Range(0, GetWorkerByType(type).prefab.Length)];

        // Instantiate the selected Worker prefab
        GameObject spawnedWorker = Instantiate(workerPrefab);

        Vector3 targetScale;

        // Assign the unit to the correct spawn location
        if (workerSpawnPoint != null)
        {
            // Use the assigned spawn point if available
            spawnedWorker.transform.position = workerSpawnPoint.position;
            spawnedWorker.transform.rotation = workerSpawnPoint.rotation;
        }
        else
        {
            // Fallback to a predefined position if no spawn point is assigned
            Vector3 spawnPosition = new Vector3(UnityEngine.Random.Range(3, -3), 0, UnityEngine.Random.Range(-3, -5));

            if (TutorialManager.Instance)
            {
                // In a tutorial, the fallback offset is an x of 3 or 4 from the base, because
                // integer Random.Range excludes its max.
                spawnPosition = new Vector3(UnityEngine.Random.Range(3, 5), 0, 0);
            }

            // The offset is added in world space, ignoring the base's rotation; only the
            // spawn-point branch sets a rotation.
            spawnedWorker.transform.position = transform.position + spawnPosition;
        }

        // Spawn particles
        if (spawnParticlePrefab != null)
        {
            Instantiate(spawnParticlePrefab, spawnedWorker.transform.position, Quaternion.identity);
        }

        // Keeps the prefab's own scale as the tween target before shrinking to zero, so the worker
        // grows back to its authored size over spawnAnimationDuration.
        targetScale = spawnedWorker.transform.localScale;

        spawnedWorker.transform.localScale = Vector3.zero;

        spawnedWorker.transform.DOScale(targetScale, spawnAnimationDuration)
            .SetEase(spawnEaseType);

        // Track Digger specifically if needed
        if (type == WorkerType.Digger)
        {
            if (TutorialManager.Instance != null)
            {
                TutorialManager.Instance.diggerForTutorial = spawnedWorker.GetComponent<Digger>();
            }
        }
        
        if (TutorialManager.Instance != null)
        {
            // Both tutorial events fire at spawn time, not when the worker is queued.
            TutorialManager.Instance.OnEventTriggered("QueueWorker");
            TutorialManager.Instance.OnEventTriggered("SpawnWorker");
        }

        if (type == WorkerType.Digger && AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.newWorker, -1, this.transform.position);
        } else if (type == WorkerType.Collector && AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.newWorker, -1, this.transform.position);
        }

        //queue
        if (workersInQueue.ContainsKey(type))
        {
            // Undoes the increment from BuildWorker; the else branch only seeds a missing key at
            // 0.
            workersInQueue[type] -= 1;
        }
        else
        {
            workersInQueue.Add(type, 0);
        }

        UpdateWorkerQueueUI(type, queueText);
    }

    // Update theWorker queue UI
    private void UpdateWorkerQueueUI(WorkerType type, TextMeshProUGUI textToUpdate)
    {
        // A null text skips the update; the type must already be a key in workersInQueue.
        if (textToUpdate != null)
        {
            textToUpdate.text = workersInQueue[type].ToString();
            return;
        }

    }


    // Dequeue collector
    public void DequeueCollector(WorkerType type, Transform targetTransform, int cost)
    {
        // Takes back one worker of the type, preferring the first waiting task and otherwise the
        // one building. It refunds what was paid and lowers both the counter and the button's
        // text. It does nothing while a tutorial is active.
        if (TutorialManager.Instance != null) return;

        bool found = false;
        float paid = 0;
        // Breaks on the first match, so only one waiting task is removed even when several of the
        // type are queued.
        for (int i = 0; i < buildQueue.Count; i++)
        {
            if (buildQueue.ElementAt(i).workerType == type)
            {
                paid = buildQueue.ElementAt(i).paid;
                // Rebuilds the queue without the first waiting task of this type. A task already
                // building is not in the queue; it is dropped below only when none of its type waits.
                buildQueue = new Queue<BuildTask>(buildQueue.Where((task, index) => index != i));
                found = true;
                break;
            }
        }

        // Nothing of this type is waiting or building: nothing to take back or refund.
        if (!found && (currentTask == null || currentTask.workerType != type)) return;

        //queue
        if (workersInQueue.ContainsKey(type))
        {
            // Lowered only for the one worker taken back.
            workersInQueue[type] -= 1;
        }
        else
        {
            workersInQueue.Add(type, 0);
        }

        // Expects the button's child path 0, 4, 0 to lead to a TextMeshProUGUI holding an integer,
        // since int.Parse throws otherwise. The parsed count is clamped at zero rather than going
        // negative.
        var text = targetTransform.GetChild(0).GetChild(4).GetChild(0).GetComponent<TextMeshProUGUI>();
        int result = int.Parse(text.text);
        result -= 1;

        if (result < 0)
        {
            result = 0;       
        }
            text.text = result.ToString();
     
        // What was paid for the worker taken back is refunded: half the cost if it used a discount.
        EconomyManager.Instance.AddMineral("Gold", found ? paid : currentTask.paid);
        

        // With none of this type waiting, the one taken back is the task being built.
        if (!found)
        {
            // The refund above reads currentTask.paid, so it must run before currentTask is
            // cleared here. Clearing it lets Update start the next queued task on the next frame.
            currentTask.buildProgressImage.enabled = false;
            currentTask = null;
            currentTimer = 0;
        }
    }

    /// <summary>
    /// Each call costs one life, spawns damage particles as a child of the base and refreshes the
    /// lives UI; Update handles reaching zero.
    /// </summary>
    public void DamageBase()
    {
        mainLives -= 1;

        if (ParticleDamage != null)
            Instantiate(ParticleDamage, transform);

        UIManager.Instance.UpdateLives();
    }

    /// <summary>
    /// Lives as a fraction of maxLives: 15 of 20 gives 0.75.
    /// </summary>
    public float HealthFillAmount()
    {
        return (float)mainLives / (float)maxLives;
    }

    public int GetHealth()
    {
        return mainLives;
    }
}
