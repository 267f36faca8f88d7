/*
 * Spawns copies of the Enemy prefab at random points inside a box around the spawner, one every
 * timeToRespown seconds, until EnemyToSpownNumber have been made. Only X and Z are randomised; Y
 * is always 0. OnDrawGizmos shows the same box in the editor.
 */
using UnityEngine;

public class EnemySpown : MonoBehaviour
{
    public GameObject Enemy;
    public int EnemyToSpownNumber;
    public float timeToRespown =5;
    public Vector3 ResponArea;
    float _timer;
    int spawnedCount;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    // Update is called once per frame
    void Update()
    {
        if (Enemy == null) return;
        _timer += Time.deltaTime;

        if (_timer > timeToRespown )
        {
            if (spawnedCount < EnemyToSpownNumber)
            {
                // For a spawner at x = 0 with ResponArea.x = 10, x is drawn from -5 to 5.
                // ResponArea.y is not used.
                Vector3 spawnPosition = new Vector3(Random.Range(transform.position.x - ResponArea.x * .5f, transform.position.x + ResponArea.x * .5f),
                0, Random.Range(transform.position.z - ResponArea.z * .5f, transform.position.z + ResponArea.z * .5f));
                Instantiate(Enemy, spawnPosition, Quaternion.identity);
                // The timer resets only when an enemy spawns, so after the limit is reached it
                // keeps growing.
                _timer = 0;
                spawnedCount+=1;

            }
        }
    }
    private void OnDrawGizmos()
    {
        Color ColorRef = Color.red;
        ColorRef.a = 0.3f;
        Gizmos.color = ColorRef;
        Gizmos.DrawCube(transform.position, ResponArea);
    }
}
