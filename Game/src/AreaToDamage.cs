/*
 * Poisons each collider tagged Enemy that enters this trigger, and destroys the object once
 * timeBeforeDestroy runs out.
 */
using UnityEngine;


public class AreaToDamage : MonoBehaviour
{
    private bool isDestroying;
    [SerializeField] float timeBeforeDestroy;

    private void Update()
    {
        if (!isDestroying)
        {
            timeBeforeDestroy -= Time.deltaTime;
            if (timeBeforeDestroy <= 0)
            {
                isDestroying = true;
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            // The zone's remaining lifetime is passed, so an enemy entering with 1.5 seconds left
            // gets 1.5.
            other.GetComponent<EnemyBase>().ApplyPoisonEffect(timeBeforeDestroy);
        }
    }
}
