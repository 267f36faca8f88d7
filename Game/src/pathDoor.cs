/*
 * Controls a door that opens for the player, blocks the player during the Defending phase, and can
 * be damaged and destroyed. Start finds the first solid BoxCollider and registers a health bar two
 * seconds later. Trigger events split players from enemies and ignore projectiles and effects.
 * damageDoor lowers health, updates the bar and destroys the door at zero. A phase-change
 * subscription switches preventPlayerCollider on for Defending and off for other phases.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using GimmeInstancedHealthBars.Runtime;
using UnityEngine.SceneManagement;

public class pathDoor : MonoBehaviour
{
    /// <summary>
    /// Stored as a float but damaged in whole numbers through damageDoor.
    /// </summary>
    [SerializeField] float Health = 10;
    bool enemyIn;
    [HideInInspector]
    public bool playerIn;
    Animator anim { get { return GetComponent<Animator>(); } }
    /// <summary>
    /// The first non-trigger BoxCollider. It blocks movement while closed and is turned off when
    /// the door opens or breaks.
    /// </summary>
    Collider doorPhysicalCollider;
    public GameObject destroyEffect;
    public GameObject DamageEffect;
    public AudioClip DamageAudio;
    public AudioClip DestroyAudio;
    public AudioClip OpenAudio;
    public AudioClip CloseAudio;
    AudioSource source { get { return GetComponent<AudioSource>(); } }
    /// <summary>
    /// The bar works on a copy of this data, so the changed value is sent back on each update.
    /// </summary>
    HealthbarData healthbarData = new HealthbarData();
    HealthbarController controller = null;
    [SerializeField]BoxCollider preventPlayerCollider;
    private void Start()
    {
        var colliders = GetComponents<BoxCollider>();
        foreach (var c in colliders) {
            if (!c.isTrigger) { 
                doorPhysicalCollider = c; break;
            }
        }
        // Registration is delayed two seconds. Until then controller is null and damage skips the
        // health bar.
        Invoke("GenerateHealth", 2f);
    }

    void GenerateHealth() {
        GameObject mainCamera = GameObject.FindWithTag("MainCamera");
        if (mainCamera != null)
        {
            controller = mainCamera.GetComponent<HealthbarController>();
        }
        if (controller != null)
        {
            // The bar is placed 2.5 units above the door and starts full.
            healthbarData = new HealthbarData
            {
                attachedObject = transform,
                currentHealth = Health,
                maxHealth = Health,
                profileID = 0,
                offset = new Vector3(0f, 2.5f, 0f)
            };
          
           controller.AddHealthbar(ref healthbarData);
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Projectile"|| other.tag == "Effect") return;
        HandlePlayerEnter(other);
        HandleEnemyEnter(other);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Projectile" || other.tag == "Effect") return;
        HandlePlayerExit(other);
        HandleEnemyExit(other);
    }

    private void HandlePlayerEnter(Collider other)
    {
        // During Defending the player can't open the door.
        if (PhaseManager.Instance.currentPhase == PhaseManager.Phase.Defending) return;
        if ( other.GetComponent<PlayerController>() == null ) return;

        // Opening also turns off the blocking collider so the player can walk through.
        anim.SetBool("open", true);
        startAudio(OpenAudio);

        playerIn = true;
        if (doorPhysicalCollider!= null)
            doorPhysicalCollider.enabled = false;
    }

    private void HandlePlayerExit(Collider other)
    {
        // A player who was let in before Defending still closes the door on the way out.
        if (PhaseManager.Instance.currentPhase == PhaseManager.Phase.Defending && !playerIn) return;
        if (other.GetComponent<PlayerController>() == null) return;
        playerIn = false;
        anim.SetBool("open", false);
        startAudio(CloseAudio);
        if (doorPhysicalCollider != null)
            doorPhysicalCollider.enabled = true;
    }

    private void HandleEnemyEnter(Collider other)
    {
        if (other.GetComponent<EnemyBase>() == null) return;
        enemyIn = true;
    }

    private void HandleEnemyExit(Collider other)
    {
        if (other.GetComponent<EnemyBase>() == null) return;
        enemyIn = false;
    }

    /// <summary>
    /// damage to the door with value
    /// </summary>
    /// <param name="amount">spesific damage amount for the door</param>
    public void damageDoor(int amount)
    {
        if (Health <= 0) return;
       
            Health -= amount;
            // The attack animation is skipped on the killing hit and while the player stands in
            // the doorway.
            if (Health > 0 && !playerIn)
            {
                anim.Play("attack");
            }
            startAudio(DamageAudio);
            startEffect(DamageEffect);
        
        if (controller != null)
        {

            // The transition runs from the last shown value to the new health, and only then is
            // the stored value advanced. For example, 10 health and 3 damage animates 10 to 7.
            healthbarData.CreateSimpleTransition(healthbarData.currentHealth, Health);
            controller.UpdateHealthbar(healthbarData);
            healthbarData.currentHealth = Health;
        }

        if (Health <= 0)
        {
            DestroyDoor();
        }
    }
    public bool chickDestroy()
    {
        // True once health has reached zero or below.
        return Health <= 0;
    }
    private void DestroyDoor()
    {
        anim.SetBool("destroy",true);
        if (doorPhysicalCollider != null)
           doorPhysicalCollider.enabled =false;
        startAudio(DestroyAudio);
        startEffect(destroyEffect);
        if (controller != null)
        {
            controller.RemoveHealthbar(healthbarData);
        }
        // The door object is removed after two seconds, giving the destroy animation and effects
        // time to play.
        Destroy(gameObject,2) ;
    }

    /// <summary>
    /// Removes the door at once, without the two-second delay.
    /// </summary>
    public void afterDestroy()
    {
        Destroy(gameObject);
    }
    void startAudio(AudioClip clip) { 
        if(clip != null && source != null)
        {
            source.clip = clip;
            source.Play();
        }
    }
    void startEffect(GameObject effect)
    {
        if (effect != null)
        {
            Instantiate(effect, transform.position, Quaternion.identity);
        }
    }
    /// <summary>
    /// The blocking collider is on only while the phase is Defending.
    /// </summary>
    void SwitchPlayerCollider(PhaseManager.Phase phase)
    {
        if (phase == PhaseManager.Phase.Defending)
        {
            preventPlayerCollider.enabled = true;
        }
        else
        {
            preventPlayerCollider.enabled = false;
        }
    }
    private void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps a disabled door from reacting
        // to phase changes.
        PhaseManager.OnPhaseChanged += SwitchPlayerCollider;

    }
    private void OnDisable()
    {
        PhaseManager.OnPhaseChanged -= SwitchPlayerCollider;

    }
}
