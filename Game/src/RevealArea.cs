/*
 * StartReveal enables a trigger sphere at radius 0.1, and Update grows it by revealSpeed per
 * second until it reaches maxRevealRadius, then disables it and resets the radius. Each Block the
 * sphere touches is counted, with trap blocks and plain blocks counted separately. Each time a
 * count passes revealCountThreshold, an alert prefab is spawned one unit above the block, unless
 * an alert of the same kind was already placed within minDistanceBetweenAlerts. StartReveal clears
 * the counters and remembered alert positions, so this spacing applies only within one reveal.
 */
using System.Collections.Generic;
using UnityEngine;

public class RevealArea : MonoBehaviour
{
    /// <summary>
    /// Expands a trigger-based reveal area for scout scanning mechanics.
    /// </summary>
    public float revealSpeed = 1.0f;
    public float maxRevealRadius = 5.0f;
    public int revealCountThreshold = 5;
    public float minDistanceBetweenAlerts = 2.0f;

    private SphereCollider triggerCollider;
    private bool isRevealing = false;

    private List<Vector3> goldAlertPositions = new List<Vector3>();
    private List<Vector3> trapAlertPositions = new List<Vector3>();

    private int trapCounter = 0;
    private int blockCounter = 0;
    [SerializeField] private GameObject trapAlert;
    [SerializeField] private GameObject goldAlert;

    void Awake()
    {
        // Needs a SphereCollider on the same object. It stays disabled until StartReveal so no
        // triggers fire beforehand.
        triggerCollider = GetComponent<SphereCollider>();
        triggerCollider.isTrigger = true;
        triggerCollider.enabled = false;
        triggerCollider.radius = 0.1f;
    }

    void Update()
    {
        if (isRevealing)
        {
            // For example, with revealSpeed 1 and maxRevealRadius 5, the radius grows from 0.1 to
            // 5 in about 4.9 seconds.
            triggerCollider.radius += revealSpeed * Time.deltaTime;

            if (triggerCollider.radius >= maxRevealRadius)
            {
                isRevealing = false;
                triggerCollider.enabled = false;
                triggerCollider.radius = 0.1f;
            }
        }
    }

    public void StartReveal()
    {
        triggerCollider.enabled = true;
        triggerCollider.radius = 0.1f;
        isRevealing = true;
        trapCounter = 0;
        blockCounter = 0;
        goldAlertPositions.Clear();
        trapAlertPositions.Clear();
    }

    void OnTriggerEnter(Collider other)
    {
        Block block = other.GetComponent<Block>();
        if (block == null)
        {
            return;
        }
        Vector3 alertPos = block.transform.position + new Vector3(0, 1, 0);
        if (block.trap != Block.TrapType.None)
        {
            trapCounter++;
            // The check is strictly greater than, so a threshold of 5 places an alert on the 6th
            // trap. The counter resets even when spacing blocks the alert.
            if (trapCounter > revealCountThreshold)
            {
                trapCounter = 0;
                if (IsFarFromAll(alertPos, trapAlertPositions))
                {
                    trapAlertPositions.Add(alertPos);
                    Instantiate(trapAlert, alertPos, Quaternion.identity);
                }
            }
        }
        else
        {
            blockCounter++;
            if (blockCounter > revealCountThreshold)
            {
                blockCounter = 0;
                if (IsFarFromAll(alertPos, goldAlertPositions))
                {
                    goldAlertPositions.Add(alertPos);
                    Instantiate(goldAlert, alertPos, Quaternion.identity);
                }
            }
        }
    }

    /// <summary>
    /// Returns true for an empty list. Otherwise it returns false as soon as any existing alert is
    /// closer than minDistanceBetweenAlerts.
    /// </summary>
    bool IsFarFromAll(Vector3 newPos, List<Vector3> existingPositions)
    {
        foreach (Vector3 pos in existingPositions)
        {
            if (Vector3.Distance(newPos, pos) < minDistanceBetweenAlerts)
            {
                return false;
            }
        }
        return true;
    }
}
