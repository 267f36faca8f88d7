/*
 * Trap car that charges, waits and then drives forward when released. Start spawns a follower UI
 * under the "MainGamePlayCanvas" object, finds its fill bar and ready image by child position and
 * records the start point. Update fills the bar over chargeTime. When full, and the tutorial
 * allows, it marks the car charged, highlights it, registers it with PlayerAnimationController and
 * shows the ready image. While moving it deals 1000 damage to non-elite enemies. Hitting an
 * "Obstacle" spawns an explosion and sends the car back to restart charging.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TrapCar : MonoBehaviour
{
    [Header("Charging Settings")]
    public float chargeTime = 5f;
    [SerializeField] private float currentCharge = 0f;
    [SerializeField] private bool isCharged = false;

    [Header("Movement Settings")]
    public bool thisCanMove = true;
    public float moveSpeed = 5f;
    public bool isMoving = false;
   
    [Header("Explosion Settings")]
    public GameObject explosionEffect;
    [SerializeField]private float hitForce = 12f;
    [SerializeField]private TutorialHighlighter myHighlight;
   

    [Header("UI Elements")]
    [SerializeField] TrapCarUIFollower trapUIPrefab;   
    public Image chargingBar;   
    public Image readyImage;

    private Vector3 respawnPosition;

    [Header("Animation Elements")]
    [SerializeField] private Animator myAnim;



    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        if (myHighlight)
        {
            myHighlight.ClearHighlight();
        }

        TrapCarUIFollower spawningUI = Instantiate(trapUIPrefab, GameObject.FindWithTag("MainGamePlayCanvas").transform);
        spawningUI.SetTarget(transform);

        // Get the first child (the ChargingFiller)
        Transform chargingChild = spawningUI.transform.GetChild(0).GetChild(0);
        // The UI prefab must have the fill image at child 0's first child and the ready image at
        // child 1, or GetChild throws.
        chargingBar = chargingChild.GetComponent<Image>();
        if (chargingBar != null)
        {
            chargingBar.fillAmount = 0f;
        }

        // Get the second child (the ReadyImage)
        Transform readyChild = spawningUI.transform.GetChild(1);
        readyImage = readyChild.GetComponent<Image>();
        if (readyImage != null)
        {
            // Starts an endless up-and-down bob of 20 on Y every 0.5 seconds, then hides the image
            // until the car is charged.
            readyImage.rectTransform.DOAnchorPosY(20f, .5f).SetLoops(-1,LoopType.Yoyo).SetEase(Ease.InOutSine);
            readyImage.enabled = false;
        }

        respawnPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isCharged)
        {
            currentCharge += Time.deltaTime;
            // With chargeTime 5, after 2.5 seconds progress is 0.5.
            float progress = Mathf.Clamp01(currentCharge / chargeTime);

            if (chargingBar != null)
            {
                chargingBar.fillAmount = progress;
            }

            if (progress >= 1f)
            {
                // In the tutorial, charging stalls at full until step 41, keeping the car unusable
                // before then.
                if (TutorialManager.Instance == null || TutorialManager.CurrentStepNumber >= 41)
                {
                    progress = 0;
                    isCharged = true;
                    if (myHighlight)
                    {
                        myHighlight.Highlight();
                    }
                    // Hands this car to the player animation controller once it is charged.
                    PlayerAnimationController.Instance.setTrap(this);

                    if (chargingBar != null)
                    {
                        chargingBar.gameObject.SetActive(false);
                    }

                    if (readyImage != null)
                    {
                        readyImage.enabled = true;
                    }
                    if (chargingBar != null)
                    {
                        // Hides the bar's parent as well, so the whole charging frame disappears
                        // while the ready image shows.
                        chargingBar.transform.parent.gameObject.SetActive(false);
                    }
                }
               
            }
        }
       
        // Charging above still runs when thisCanMove is false; only driving is skipped.
        if (!thisCanMove)
            return;

        if (isMoving)
        {
            // Moves along the car's own forward axis at moveSpeed units per second.
            transform.Translate(Vector3.forward * moveSpeed * Time.deltaTime);
            if (myHighlight)
            {
                myHighlight.ClearHighlight();
            }

            if (chargingBar != null)
            {
                chargingBar.fillAmount = 0f;
            }
            if (readyImage != null)
            {
                readyImage.enabled = false;
            }
        }        
    }

    void OnTriggerEnter(Collider collider)
    {
        if (isMoving && collider.gameObject.CompareTag("Obstacle"))
        {
            Debug.Log("Car hit a wall! Boom!");

            if (explosionEffect != null) Instantiate(explosionEffect, transform.position, Quaternion.identity);

            RePositionTheCar();
        }
        else if (isMoving && collider.gameObject.CompareTag("Enemy"))
        {
            EnemyBase enemyBase = collider.gameObject.GetComponent<EnemyBase>();
            // Enemy-tagged colliders must carry EnemyBase; elite enemies are passed through
            // without damage.
            if (!enemyBase.isElite)
            {
                // No tower is credited, as the source passed is null.
                enemyBase.TakeDamage(1000, 0, transform.position, Vector3.forward, hitForce, null);
            }
        }
    }

    public void ReleaseTheCar()
    {
        // Returns only when the car is neither charged nor already moving.
        if (!isCharged && !isMoving)
            return;

        isMoving = true;
        myAnim.SetTrigger("Move");
        
        if (TutorialManager.Instance)
        {
            TutorialManager.Instance.OnEventTriggered("ReleaseTrap");
        }
    }

    void RePositionTheCar()
    {
        transform.position = respawnPosition;
        // Clearing isCharged lets Update start charging again from zero.
        isCharged = false;
        isMoving = false;
        currentCharge = 0f;
        if (chargingBar != null)
        {
            // Shows the charging UI and its fill again, which restarts because currentCharge is zero.
            chargingBar.gameObject.SetActive(true);
            chargingBar.transform.parent.gameObject.SetActive(true);
        }
        // Resets the animator to match the car's return to its start point.
        myAnim.SetTrigger("Reset");
    }
}
