/*
 * Tracks integer health and destroys its GameObject once damage brings health to zero or below.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
    public int health = 100;

    void Update() {
    }

    public void TakeDamage(int damage) {
        health -= damage;
        if (health <= 0) {
            Die();
        }
    }

    void Die() {
        Destroy(gameObject);
    }
}
