/*
 * Keeps only the child at index selectedExplosion active. E steps the index forward and Q steps it
 * back, wrapping at both ends, and each press also starts a short camera shake. Start applies the
 * first index, and later the children are updated only when the index moves.
 */
using UnityEngine;


public class ExplosionSwitch : MonoBehaviour
{
    public CameraShake cameraShake;
    public int selectedExplosion = 0;

    void Start()
    {
        SelectExplosion();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.E))
        {
            // The coroutine runs on this component, so deactivating this object ends the shake
            // early.
            StartCoroutine(cameraShake.Shake(0.1f, 0.2f));
        }
        if (Input.GetKeyDown(KeyCode.Q))
        {
            StartCoroutine(cameraShake.Shake(0.1f, 0.2f));
        }
        // With a single child, E leaves the index at 0 and nothing is reapplied.
        int previouslySelectedExplosion = selectedExplosion;

        if (Input.GetKeyDown(KeyCode.E))
        {
            // With 3 children, index 2 wraps to 0.
            if (selectedExplosion >= transform.childCount - 1)
                selectedExplosion = 0;
            else
                selectedExplosion++;
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            // With 3 children, index 0 wraps to 2.
            if (selectedExplosion <= 0)
                selectedExplosion = transform.childCount - 1;
            else
                selectedExplosion--;
        }

        if (previouslySelectedExplosion != selectedExplosion)
        {
            SelectExplosion();
        }
    }

    private void SelectExplosion()
    {
        int i = 0;
        // Children are counted in hierarchy order, and an index past the last child leaves every
        // child inactive.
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
