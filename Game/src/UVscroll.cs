/*
 * Scrolls the main texture offset of one material on this renderer at a steady rate on each axis.
 * The offset comes from total elapsed time, so it does not build up frame by frame.
 */
using UnityEngine;

public class UVscroll : MonoBehaviour {

    public float scrollSpeedX = 0.5f;
    public float scrollSpeedY = 0.5f;
    private Renderer rend;
    public int materialId;

    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        float x = Time.time * scrollSpeedX;
        float y = Time.time * scrollSpeedY;

        // Renderer.materials returns per-renderer material instances, so only this object scrolls;
        // materialId must be a valid index.
        rend.materials[materialId].SetTextureOffset("_MainTex",new Vector2(x, y));
    }
}
