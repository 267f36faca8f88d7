/*
 * Measures game time from the moment a single persistent instance starts until StopTimer is
 * called. A later duplicate destroys itself in Awake. The surviving instance starts timing in
 * Start, and StartTimer can restart it at any time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameTimer : MonoBehaviour
{
    public static GameTimer Instance { get; private set; }

    private float startTime;
    private bool isRunning = false;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        StartTimer();
    }

    public void StartTimer()
    {
        // Time.time is scaled time, so a zero timeScale does not add to the elapsed value.
        startTime = Time.time;
        isRunning = true;
    }

    public void StopTimer()
    {
        if (isRunning)
        {
            // The elapsed time is only logged; after stopping, GetElapsedTime returns 0 rather
            // than the stopped value.
            float elapsed = Time.time - startTime;
            isRunning = false;
            Debug.Log("Timer stopped! Elapsed time: " + elapsed + " seconds");
        }
    }

    public float GetElapsedTime()
    {
        if (isRunning)
            return Time.time - startTime;
        else
            return 0f;
    }
}
