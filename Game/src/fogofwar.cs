/*
 * Each frame sets the material's _Position twice, and the value left is this object's own
 * position.
 */
using UnityEngine;

public class fogofwar : MonoBehaviour
{
    public Material screenMat;
    
    public Transform ScannerObject;

    void Update()
    {
        screenMat.SetVector("_Position", ScannerObject.position);
        screenMat.SetVector("_Position", this.transform.position);
    }
}
