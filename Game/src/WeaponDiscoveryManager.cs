/*
 * Runs a repeating random countdown that switches weapon drops on. When the timer, drawn between
 * minTime and maxTime, runs out, canDropWeapons and dropWaitingToBePickedUp are both set, which
 * freezes it; a new countdown starts only through OnWeaponPickedUp or, resetDelay seconds after
 * OnDropSpawnedButNotPicked, through the reset coroutine. Instance holds whichever component ran
 * Awake last.
 */
using UnityEngine;
using System.Collections;

public class WeaponDiscoveryManager : MonoBehaviour
{
    public static WeaponDiscoveryManager Instance;

    public float minTime = 30f;
    public float maxTime = 60f;
    public float resetDelay = 10f; // Extra time after drop if not collected

    [SerializeField]
    private float timer;
    public bool canDropWeapons = false;
    [SerializeField]
    private bool dropWaitingToBePickedUp = false;

    public GameObject[] weaponDropPrefabs; // Each should have WeaponPickupDrop.cs
    private Coroutine resetDelayCoroutine;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        StartRandomTimer();
    }

    void Update()
    {
        // Both flags are set together on expiry, so the timer stays stopped until StartRandomTimer
        // clears them.
        if (!canDropWeapons && !dropWaitingToBePickedUp)
        {
            timer -= Time.deltaTime;

            if (timer <= 0f)
            {
                canDropWeapons = true;
                dropWaitingToBePickedUp = true;
                Debug.Log("Weapon drops are now ACTIVE.");
            }
        }
    }

    private void StartRandomTimer()
    {
        timer = Random.Range(minTime, maxTime);
        canDropWeapons = false;
        dropWaitingToBePickedUp = false;
    }

    public void OnWeaponPickedUp()
    {
        // If we picked it up, cancel the delay reset
        if (resetDelayCoroutine != null)
        {
            // Stopping the pending reset keeps it from starting another countdown later and
            // cutting this new one short.
            StopCoroutine(resetDelayCoroutine);
            resetDelayCoroutine = null;
        }

        StartRandomTimer();
    }

    public void OnDropSpawnedButNotPicked()
    {
        if (resetDelayCoroutine != null)
        {
            StopCoroutine(resetDelayCoroutine);
        }
        resetDelayCoroutine = StartCoroutine(ResetAfterDelay());
    }

    private IEnumerator ResetAfterDelay()
    {
        yield return new WaitForSeconds(resetDelay);
        resetDelayCoroutine = null;
        Debug.Log("No pickup. Timer reset.");
        StartRandomTimer();
    }
}
