using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The player's animations and hand actions: the phase pose, the pickaxe shown while mining, the
/// insta-dig power-up (blocks broken in one blow) and firing the traps the player clicks once
/// they are charged.
/// </summary>
public class PlayerAnimationController : MonoBehaviour
{
    public static PlayerAnimationController Instance;

    public Animator animator;

    [Header("Mining")]
    [SerializeField] private GameObject pickAxe;
    /// <summary>
    /// Same reach the diggers use to start digging.
    /// </summary>
    [SerializeField] private float digReach = 1.3f;
    [SerializeField] private float digInterval = 0.5f;

    private PhaseManager.Phase currentPhase;
    private int instaDigsLeft;
    private float digTimer;

    /// <summary>
    /// The trap car that reported itself charged; the player's click releases it.
    /// </summary>
    private TrapCar readyTrapCar;

    private void Awake()
    {
        // The last player to wake becomes Instance, as with PlayerController.
        Instance = this;
        if (animator == null)
            animator = GetComponent<Animator>();
    }

    private void Update()
    {
        if (PauseMenuManager.GameIsPause)
            return;

        if (currentPhase == PhaseManager.Phase.Mining && instaDigsLeft > 0)
        {
            digTimer -= Time.deltaTime;
            if (digTimer <= 0f)
                InstaDig();
        }

        if (Input.GetMouseButtonDown(0))
            TryFireTrap();
    }

    public void SetPhase(PhaseManager.Phase phase)
    {
        currentPhase = phase;
        if (animator != null)
            animator.SetInteger("Phase", (int)phase);
    }

    public void PickAxe(bool show)
    {
        if (pickAxe != null)
            pickAxe.SetActive(show);
    }

    /// <summary>
    /// The next digs blocks, during mining, each break the nearest free block in one blow. Repeated
    /// power-ups add up.
    /// </summary>
    public void ActivateInstaDig(int digs)
    {
        instaDigsLeft += digs;
        digTimer = 0f;
    }

    public void setTrap(TrapCar trapCar)
    {
        readyTrapCar = trapCar;
    }

    /// <summary>
    /// Blocks queued in a digger tree are left to the diggers, which track them.
    /// </summary>
    private void InstaDig()
    {
        Block nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (Collider hit in Physics.OverlapSphere(transform.position, digReach))
        {
            Block block = hit.GetComponent<Block>();
            if (block == null || !block.isBreakable || block.IsDug)
                continue;
            if (MiningManager.Instance != null && MiningManager.Instance.AllTrees.Any(tree => tree.ContainsBlock(block)))
                continue;

            float distance = Vector3.Distance(transform.position, block.transform.position);
            if (distance < nearestDistance)
            {
                nearest = block;
                nearestDistance = distance;
            }
        }

        if (nearest == null)
            return;

        digTimer = digInterval;
        instaDigsLeft--;
        if (animator != null)
            animator.SetTrigger("Dig");
        if (AudioManager.Instance)
            AudioManager.Instance.PlaySFX(SoundKey.Rock_Hit_Var, position: nearest.transform.position);
        nearest.BreakBlock(true);
        nearest.SetDug();
    }

    /// <summary>
    /// A click on a charged trap fires it; a click on the charged trap car releases it. Clicks over
    /// the UI or in build mode are left to them.
    /// </summary>
    private void TryFireTrap()
    {
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
            return;
        if (UIManager.Instance != null && UIManager.Instance.IsBuildMode())
            return;
        if (Camera.main == null)
            return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (!Physics.Raycast(ray, out RaycastHit hit))
            return;

        TrapCar trapCar = hit.collider.GetComponentInParent<TrapCar>();
        if (trapCar != null && trapCar == readyTrapCar)
        {
            readyTrapCar = null;
            if (animator != null)
                animator.SetTrigger("setTrap");
            trapCar.ReleaseTheCar();
            return;
        }

        TrapBase trap = hit.collider.GetComponentInParent<TrapBase>();
        if (trap != null && trap.IsCharged() && !trap.onAction)
        {
            if (animator != null)
                animator.SetTrigger("setTrap");
            trap.action();
        }
    }
}
