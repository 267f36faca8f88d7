using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float rotationSpeed;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spins around world down. A negative speed reverses the direction.
        transform.Rotate(Vector3.down, rotationSpeed * Time.deltaTime);
        
    }
}
