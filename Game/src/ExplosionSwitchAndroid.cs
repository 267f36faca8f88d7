/*
 * A tap or left click shakes the camera and moves the active child forward by one, wrapping from
 * the last child back to 0. There is no backward step.
 */
using UnityEngine;


public class ExplosionSwitchAndroid : MonoBehaviour
{
    public CameraShake cameraShake;
    public int selectedExplosion = 0;

    void Start()
    {
        SelectExplosion();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(cameraShake.Shake(0.1f, 0.2f));
        }
        

        // Saved so that the children are updated only when the index changes.
        int previouslySelectedExplosion = selectedExplosion;

        if (Input.GetMouseButtonDown(0))
        {
            // With 4 children, index 3 wraps to 0.
            if (selectedExplosion >= transform.childCount - 1)
                selectedExplosion = 0;
            else
                selectedExplosion++;
        }

        
        if (previouslySelectedExplosion != selectedExplosion)
        {
            SelectExplosion();
        }
    }

    private void SelectExplosion()
    {
        int i = 0;
        // Children are counted in hierarchy order, and an out-of-range index leaves all of them
        // inactive.
        foreach (Transform explosion in transform)
        {
            if (i == selectedExplosion)
            {
                explosion.gameObject.SetActive(true);
            }
            else
            {
                explosion.gameObject.SetActive(false);
            }
            i++;
        }
    }
}
