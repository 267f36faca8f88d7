/*
 * Shared base for player units: it wires up pathfinding, a hover outline, a health bar and a
 * floating name label, and it runs status effects. Awake caches components and hooks hover events.
 * Start applies power upgrades before it sets the path speed and builds the health bar, so
 * upgraded values are used. Each Update advances the UnitState machine and then ticks the fire,
 * electric and poison effects, which share one UnitStatus, so only the latest applied effect runs.
 * All damage goes through ApplyDamage, which updates the bar and calls Die when health reaches
 * zero.
 */
using TMPro;
using Pathfinding;
using UnityEngine;
using GimmeInstancedHealthBars.Runtime;

[RequireComponent(typeof(HoverAction))]
[RequireComponent(typeof(AIPath))]
[RequireComponent(typeof(AIDestinationSetter))]
[RequireComponent(typeof(Outline))]
[RequireComponent(typeof(UnitsSelectHandler))]
public class UnitBase : MonoBehaviour
{
    public Animator animator;
    public float speed = 2f;

    public float MaxHealth =100.0f;
    public float health=100.0f;
    /// <summary>
    /// Set by MoveTo and UpdateState; setting Working or Attacking makes PerformAction run every
    /// frame.
    /// </summary>
    protected UnitState currentState;
    public Transform currentTarget;

    protected AIPath myAIPath;
    protected AIDestinationSetter myTargetSetter;

    public HealthbarController controller;
    public HealthbarController healthbarArmorController;
    private HealthbarData healthbarData;
    private HealthbarData healthbarArmorData;

    /// <summary>
    /// Set on death; once true, ApplyDamage ignores all further damage.
    /// </summary>
    public bool IsDie;
    public UnitBaseStatus UnitStatus;

  
    /// <summary>
    /// Raised by the electric stun and cleared when the stun ends or another effect replaces it.
    /// </summary>
    public bool IsStopMoving;
    private float poisonDamageDuration = 0f;
    private float poisonDamageElapsed = 0f;
    private float fireDamageDuration = 0f;
    private float fireDamageElapsed = 0f;

    private float electricDamageDuration = 0f;
    private float electricDamageElapsed = 0f;

    [SerializeField] public Outline myOutline;
    [SerializeField] private UnitsSelectHandler mySelectionHandler;
    public GameObject HeadStunVFX;
    public GameObject HeadPos;
    private GameObject stunVFX;

    public bool useOutline;
    public enum UnitBaseStatus { Normal,Poisoned, Electrocuted, Fired }

    private Transform labelInstance;

    /// <summary>
    /// Fetched with GetComponent on every access, so it is null on units without that component.
    /// </summary>
    [HideInInspector]public PlayerPowerSclles PowersSclles => GetComponent<PlayerPowerSclles>();
    public virtual void Awake()
    {
        animator = GetComponent<Animator>();
        myAIPath = GetComponent<AIPath>();
        myTargetSetter = GetComponent<AIDestinationSetter>();
        controller = GameObject.FindWithTag("MainCamera").GetComponent<HealthbarController>();

        HoverAction hoverAction = GetComponent<HoverAction>();
        myOutline = GetComponent<Outline>();
        mySelectionHandler = GetComponent<UnitsSelectHandler>();
        // Hover hooks are added only if useOutline is already true during Awake.
        if (hoverAction != null && useOutline)
        {
            hoverAction.OnHoverEnter += EnableOutline;
            hoverAction.OnHoverExit += DisableOutline;
        }
       
    }

    public virtual void Start()
    {
        // Powers are applied before maxSpeed and the health bar are set, so the boosted speed and
        // MaxHealth take effect.
        if (PowersSclles != null)
        {
            PowersSclles.GetData();
            getPowers();
        }
        myAIPath.maxSpeed = speed;
        MakeHealth();
        AssignNameLabel();

        // Guards keep their default graph; every other unit is limited to the graph named Mining.
        if (!(this as GuardUnit)) SetGraphByName("Mining");

    }
    void getPowers()
    {
        for (int i = 0; i < PowersSclles.PlayerPower.Count; i++)
        {
            PowersSclles.ChackingActivePowerByIndex(i);
        }
    }
    public void PowerMovmentSpeed(int indexInList)
    {
        speed += PowersSclles.Percentage(speed, PowersSclles.PlayerPower[indexInList].power.PowerValue);
    }
    public void UpgrateHealth(int indexInList)
    {
        MaxHealth += PowersSclles.Percentage(MaxHealth, PowersSclles.PlayerPower[indexInList].power.PowerValue);

        // Health is refilled to the new maximum rather than raised by the difference.
        health = MaxHealth;
    }
    async void MakeHealth()
    {
        // The shared controller on the main camera is initialised by whichever unit reaches this
        // point first.
        if (!controller.IsInitialized())
        {
            controller.Init();
        }
        try
        {
            healthbarData = new HealthbarData
            {
                attachedObject = transform,
                currentHealth = health,
                maxHealth = MaxHealth,
                profileID = 0,
                offset = new Vector3(0, 1.5f, 0)
            };

            controller.AddHealthbar(ref healthbarData);

        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("There is no active 'Main Camera'");
        };

       
    }

    public virtual void Update()
    {
        UpdateState();
        HandleFiringEffect();
        HandleElectricEffect();
        HandlePoisonEffect();
        // The label stays 2 units above the unit and follows the camera's pitch, with a fixed yaw
        // of -90 degrees.
        if (labelInstance)
        {
            labelInstance.position = transform.position + Vector3.up * 2f;
            Quaternion lookRot = Quaternion.LookRotation(Camera.main.transform.position - labelInstance.position);
            float pitch = lookRot.eulerAngles.x;
            labelInstance.rotation = Quaternion.Euler(-pitch, -90, 0);
        }
    }

   public virtual void UpdateState()
    {
        switch (currentState)
        {
            case UnitState.Moving:
                animator.SetBool("IsMoving", true);
                // On arrival the unit drops to Idle, so later frames skip this check.
                if (myAIPath.reachedDestination)
                {
                    currentState = UnitState.Idle;
                    animator.SetBool("IsMoving", false);
                }
                break;

            // Working and Attacking share one branch and call PerformAction on every frame they
            // last.
            case UnitState.Working:
            case UnitState.Attacking:
                PerformAction();
                break;
            case UnitState.Idle:
                break;
        }
    }
    public void MoveTo(Vector3 destination)
    {
        if (myAIPath != null)
        {
            myAIPath.destination = destination;
            // isStopped is cleared so that a path stopped by a subclass, as GuardUnit does in
            // Combat, moves again.
            myAIPath.isStopped = false;
            animator.SetBool("IsMoving", true);
            currentState = UnitState.Moving;
        }
    }
    public virtual void PerformAction()
    {
    }

    public virtual void TakeDamage(float damage)
    {
        ApplyDamage(damage);
    }
    private void ApplyDamage(float damage)
    {
        // Dead units take no more damage, so Die is reached from here only once.
        if (IsDie) return;
        health -= damage;

        // Animate damage slide effect
        healthbarData.CreateSimpleTransition(healthbarData.currentHealth, health);
        controller.UpdateHealthbar(healthbarData);

        healthbarData.currentHealth = health;

        if (health <= 0)
        {
            IsDie = true;
            Die();
        }
    }

    public void ApplyFireEffect(float duration)
    {
        // Reapplying restarts the duration and the one-second tick, and it overwrites any other
        // status, since only one UnitStatus is kept.
        fireDamageDuration = duration;
        fireDamageElapsed = 0f;
        UnitStatus = UnitBaseStatus.Fired;
        // Replacing a stun ends it, as its handler no longer runs.
        IsStopMoving = false;
        if (stunVFX) Destroy(stunVFX);
    }

    private void HandleFiringEffect()
    {
        if (UnitStatus == UnitBaseStatus.Fired)
        {
            fireDamageElapsed += Time.deltaTime;
            // Burning deals damage in 3-point ticks, one for each full second.
            if (fireDamageElapsed >= 1f)
            {
                TakeDamage(3f);
                fireDamageElapsed = 0f;
            }

            // The duration is checked before it is decremented, so the effect ends on the frame
            // after the countdown reaches zero or below.
            if (fireDamageDuration <= 0f)
            {
                UnitStatus = UnitBaseStatus.Normal;
            }
            else
            {
                fireDamageDuration -= Time.deltaTime;
            }
        }
    }
    public void ApplyPoisonEffect(float duration, float slowSpeed)
    {
        poisonDamageDuration = duration;
        poisonDamageElapsed = 0f;
        UnitStatus = UnitBaseStatus.Poisoned;
        speed -= slowSpeed;
        // Replacing a stun ends it, as its handler no longer runs.
        IsStopMoving = false;
        if (stunVFX) Destroy(stunVFX);
    }

    private void HandlePoisonEffect()
    {
        if (UnitStatus == UnitBaseStatus.Poisoned)
        {
            poisonDamageElapsed += Time.deltaTime;
            if (poisonDamageElapsed >= 1f)
            {
                TakeDamage(5f);
                poisonDamageElapsed = 0f;
            }

            if (poisonDamageDuration <= 0f)
            {
                UnitStatus = UnitBaseStatus.Normal;
            }
            else
            {
                poisonDamageDuration -= Time.deltaTime;
            }
        }

    }
    public void ApplyElectricEffect(float duration)
    {
        electricDamageDuration = duration;
        electricDamageElapsed = 0f;
        UnitStatus = UnitBaseStatus.Electrocuted;
        // The electric effect stuns through IsStopMoving and deals 5 damage per second.
        IsStopMoving = true;
        // A new stun replaces the VFX of one still running.
        if (stunVFX) Destroy(stunVFX);
        // The VFX is spawned at the head's world position without a parent.
        stunVFX = Instantiate(HeadStunVFX, HeadPos.transform.position, Quaternion.identity);
        return;
    }
    private void HandleElectricEffect()
    {

        if (UnitStatus == UnitBaseStatus.Electrocuted)
        {
            electricDamageElapsed += Time.deltaTime;
            if (electricDamageElapsed >= 1f)
            {
                TakeDamage(5f);
                electricDamageElapsed = 0f;
            }

            if (electricDamageDuration <= 0f)
            {
                UnitStatus = UnitBaseStatus.Normal;
                IsStopMoving = false;
                // The stun VFX is removed shortly after the effect ends.
                Destroy(stunVFX,0.1f);
            }
            else
            {
                electricDamageDuration -= Time.deltaTime;
            }
        }
    }

    public void ApplyExplosionEffect(int damage)
    {
        TakeDamage(damage);
    }

    public virtual void Die()
    {
        // The health bar goes at once, while the object itself is destroyed after 2 seconds.
        controller.RemoveHealthbar(healthbarData);
        IsDie = true;
        Destroy(this.gameObject, 2f);
    }

    public void SetTarget(Transform target)
    {
        currentTarget = target;
    }

    public void EnableOutline()
    {
        myOutline.enabled = true;
        CursorManager.Instance.SetCursor(CursorTypes.CanInteract);
    }
    public void DisableOutline()
    {
        // A selected unit keeps its outline after the pointer leaves it.
        if (!mySelectionHandler.isSelected)
        {
            myOutline.enabled = false;
        }
        CursorManager.Instance.ResetCursor();
    }
    private void AssignNameLabel()
    {
        // Without a NameManager the unit gets no label, and Update skips placing the label.
        if (NameManager.Instance == null)
            return;

        // Отримай унікальне ім’я
        string uniqueName = NameManager.Instance.GetUniqueName();

        // Створи label
        GameObject label = Instantiate(
            NameManager.Instance.nameLabelPrefab,
            NameManager.Instance.nameCanvas
        );
        labelInstance = label.transform;

        // Встанови текст
        label.GetComponentInChildren<TextMeshProUGUI>().text = uniqueName;
    }
    /// <summary>
    /// The label lives under a shared canvas rather than under the unit, so it has to be destroyed
    /// here explicitly.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (labelInstance)
            Destroy(labelInstance.gameObject);
        // So does a stun VFX still running.
        if (stunVFX)
            Destroy(stunVFX);
    }

    
    public void SetGraphByName(string graphName)
    {
        if (AstarPath.active == null)
        {
            Debug.LogError("No active AstarPath object found in the scene.");
            return;
        }

        // Requires a Seeker component on the same object.
        var seeker = GetComponent<Seeker>();

        // Находим граф по имени
        NavGraph graph = AstarPath.active.data.FindGraph(g => g.name == graphName);

        if (graph != null)
        {
            // Устанавливаем графовую маску
            seeker.graphMask = GraphMask.FromGraph(graph);
            Debug.Log("Seeker switched to graph: " + graphName);
        }
        else
        {
            Debug.LogError($"Could not find a graph named '{graphName}'");
        }
    }
}
