/*
 * Drives a CharacterController-based player. Each unpaused frame, Update moves the shared look
 * point to the world point under the mouse, moves the character relative to the camera's flattened
 * axes with raycast-based gravity, and ends any timed speed boost. Awake publishes the instance
 * and creates the look point. Start then loads power data, applies each power through
 * PowersSclles, and only afterwards records the base speed that boosts build on and restore. The
 * power methods scale move speed, the animator's mining speed or every weapon's max ammo.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;




[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float rotationSpeed = 10f;
    public float gravityForce = 20f;
    public float groundCheckDistance = 1.2f;
    public float phaseBoostSpeed = 2f;
    public float phaseBoostDuration = 5f;
    /// <summary>
    /// Set in Awake, so the most recently awoken player is the one published; lookingPoint is a new
    /// GameObject created there too.
    /// </summary>
    public static PlayerController Instance;
    public static Transform lookingPoint;


    private Transform cameraTransform;
    public Vector3 moveVelocity;
    private float verticalVelocity;
    CharacterController controller;
    public LayerMask groundLayer;
    private float currentSpeed;
    private float originalSpeed;
    private float boostEndTime;
    private bool isBoosting;
    public ParticleSystem boostParticles;
    public InputActionReference moveAction;

    public float rayDistance = 1f; // Distance to cast the ray
    Vector2 inputVector = Vector2.zero;
    private Vector3 moveDir = Vector3.zero;

    /// <summary>
    /// Looks the component up on every access rather than caching it.
    /// </summary>
    PlayerPowerSclles PowersSclles { get => GetComponent<PlayerPowerSclles>(); }

    void Awake()
    {
        Instance = this;
        cameraTransform = Camera.main.transform;
        controller = GetComponent<CharacterController>();
        originalSpeed = moveSpeed;
        currentSpeed = moveSpeed;
        lookingPoint = new GameObject("CharacterLookingPoint").transform;

    }
    /// <summary>
    /// OnEnable and OnDisable pair each subscription with a removal, so handlers don't pile up
    /// across enable cycles; both do nothing when no action is assigned.
    /// </summary>
    private void OnEnable()
    {
        if (moveAction != null)
        {
            moveAction.action.Enable();
            moveAction.action.performed += OnMove;
            moveAction.action.canceled += OnMoveCanceled;
        }
    }

    private void OnDisable()
    {
        if (moveAction != null)
        {
            moveAction.action.performed -= OnMove;
            moveAction.action.canceled -= OnMoveCanceled;
            moveAction.action.Disable();
        }
    }

    void Start()
    {
        controller = GetComponent<CharacterController>();
        PowersSclles.GetData();
        getPowers();
        // Captured after getPowers, so originalSpeed already includes speed-power bonuses; when a
        // boost ends, speed returns to this value, not the bare inspector speed.
        originalSpeed = moveSpeed;
        currentSpeed = moveSpeed;
        if (boostParticles != null && boostParticles.isPlaying) boostParticles.Stop(); 

    }

    void getPowers()
    {
        for (int x = 0; x < PowersSclles.PlayerPower.Count; x++)
        {
            PowersSclles.ChackingActivePowerByIndex(x);
        }
    }


    public void SpeedPower(int indexInList)
    {
        
        // Adds the Percentage result for the current moveSpeed, so several speed powers compound
        // on the already-raised value.
        moveSpeed += PowersSclles.Percentage(moveSpeed, PowersSclles.PlayerPower[indexInList].power.PowerValue);
        
       
        
    }

    public void DiggingSpeedPower(int indexInList) 
    {
        string speedParameter = "miningSpeed";
        float animationAmount = GetComponent<Animator>().GetFloat(speedParameter);
        float newAmount = animationAmount + PowersSclles.Percentage(animationAmount, PowersSclles.PlayerPower[indexInList].power.PowerValue);
        GetComponent<Animator>().SetFloat(speedParameter, newAmount);
    }


    public void AmmoWeaponPower(int indexInList)
    {
       // Each weapon in availableWeapons gets its maxAmmo raised by the integer percentage of its
       // own current maximum.
       foreach (WeaponBase weapon in  gameObject.GetComponent<WeaponManager>().availableWeapons )
       {
            weapon.maxAmmo +=PowersSclles.IntPercentage(weapon.maxAmmo, PowersSclles.PlayerPower[indexInList].power.PowerValue);
       }
    }



    void Update()
    {
        // While paused, the aim point, movement and the boost expiry check are all skipped.
        if(PauseMenuManager.GameIsPause)return;
        // The weapons aim at lookingPoint: the world point under the mouse.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit aimHit)) lookingPoint.position = aimHit.point;

            // Without a tutorial the player always moves; with one, movement starts at step 3,
            // where the first nonzero input reports "PressWASD" only once, guarded by isMoved.
            if (TutorialManager.Instance == null)
            {
                Move();
            }
            else  if (TutorialManager.CurrentStepNumber >= 3)
            {
                Move();

                if (TutorialManager.CurrentStepNumber == 3 && moveInput != Vector2.zero && !isMoved)
                {
                    isMoved = true;
                    TutorialManager.Instance.OnEventTriggered("PressWASD");
                }
            }

        // Stop boost
        if (isBoosting && Time.time >= boostEndTime)
        {
            currentSpeed = originalSpeed;
            moveSpeed = currentSpeed;
            isBoosting = false;
            if (boostParticles != null && boostParticles.isPlaying) boostParticles.Stop();


        }
    }

    private bool isMoved = false;
    void OnMove(InputAction.CallbackContext context)
    {
        moveInput = context.ReadValue<Vector2>();
    }

    void OnMoveCanceled(InputAction.CallbackContext context)
    {
        moveInput = Vector2.zero;
    }
    public Vector2 moveInput;
    void Move()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");
        // moveInput is rebuilt here each frame from the legacy Horizontal and Vertical axes, and
        // this is the value the tutorial check in Update reads.
        moveInput = new Vector2(horizontal,vertical);
        Vector3 inputDirection = new Vector3(moveInput.x, 0f, moveInput.y);

        // Get camera forward and right vectors, flatten them to ignore vertical tilt
        Vector3 forward = cameraTransform.forward;
        Vector3 right = cameraTransform.right;
        forward.y = 0f;
        right.y = 0f;
        forward.Normalize();
        right.Normalize();

        // Normalizing keeps diagonal input from being faster: input (1,1) becomes length 1, so
        // with moveSpeed 5 the horizontal speed is 5 units per second.
        Vector3 moveDirection = (right * inputDirection.x + forward * inputDirection.z).normalized;
        

        moveVelocity = moveDirection * moveSpeed;

        // A small constant -1 while grounded keeps the controller pressed to the floor; in the air
        // the speed drops by gravityForce per second, e.g. with 20 it reaches -11 after half a
        // second.
        if (IsGrounded())
        {
            verticalVelocity = -1f;
        }
        else
        {
            verticalVelocity -= gravityForce * Time.deltaTime;
        }
        moveVelocity.y = verticalVelocity;
        finalSpeedAfterDeltaTime = moveVelocity * Time.deltaTime;

        controller.Move(finalSpeedAfterDeltaTime);



    }
    public Vector3 finalSpeedAfterDeltaTime; 
    public LayerMask obstacleLayerMask; 
    bool IsGrounded()
    {
        // Casts from the transform's position, so groundCheckDistance must reach past the
        // character's feet from that point.
        return Physics.Raycast(transform.position, Vector3.down, groundCheckDistance, groundLayer);
    }

    void Boost(float boostAmount, float duration)
    {
        // Sets speed to originalSpeed plus boostAmount rather than adding to the current speed, so
        // a second boost while one is active resets the timer instead of stacking: 5 + 2 gives 7
        // for 5 seconds.
        currentSpeed = originalSpeed + boostAmount;
        moveSpeed = currentSpeed;
        boostEndTime = Time.time + duration;
        isBoosting = true;

        if (boostParticles != null && !boostParticles.isPlaying) boostParticles.Play();

    }

    public void PhaseBoost()
    {
        Boost(phaseBoostSpeed, phaseBoostDuration);
    }
}
