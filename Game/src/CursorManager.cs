/*
 * Draws the hardware mouse cursor from sprites rescaled to cursorSize, and plays a red kill flash
 * in which the cursor shrinks while it shakes. Each cursor change copies sprite pixels into a new
 * texture through ProcessCursorTexture and ResizeTexture; ApplyCursorInternal then sets that
 * texture and destroys the one it replaces. The kill frames are built once at startup from a
 * single sprite and reused for every flash. While PlayKillAnimation runs, isAnimatingKill makes
 * SetCursor and the shake in Update only record state, and the animation reapplies the current
 * cursor when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class CursorManager : MonoBehaviour
{
    public static CursorManager Instance { get; private set; }

    [Header("Cursor Settings")]
    [Tooltip("Final cursor size in pixels (e.g., 32 or 64).")]
    public int cursorSize = 32;
    public CursorMode cursorMode = CursorMode.Auto;
    public enum HotspotAnchor { TopLeft, Center, Custom }
    public HotspotAnchor hotspotAnchor = HotspotAnchor.TopLeft;
    [Tooltip("Hotspot in pixels from TOP-LEFT of the texture when HotspotAnchor=Custom.")]
    public Vector2 customHotspot = Vector2.zero;

    [Tooltip("Source sprites to use as cursors (e.g., [0]=default, [1]=alternate).")]
    [SerializeField] List<Sprite> cursors = new List<Sprite>();
    /// <summary>
    /// Index of the sprite that should show; it is kept even while the kill animation overrides the
    /// cursor, so it can be restored afterwards.
    /// </summary>
    private int currentCursorIndex = 0;

    [Header("Kill Animation Settings")]
    [Tooltip("Index of the cursor to animate (e.g., 1 for Mouse_Aim_Test).")]
    public int cursorIndexToAnimate = 1;
    public Color killColor = Color.red;
    [Tooltip("How much larger the cursor gets (e.g., 2.0 = double size).")]
    public float killScalePunch = 2.0f;
    [Tooltip("Total duration of the kill animation.")]
    public float killAnimDuration = 0.25f;
    public float killShakeStrength = 10f;
    private List<Texture2D> animatedCursorFrames = new List<Texture2D>();
    private int animationFrameCount = 10;
    private bool isAnimatingKill = false;
    private Coroutine currentAnimationRoutine;

    private bool isShaking = false;
    private float shakeTimer = 0f;
    private float shakeStrength = 2f;
    private float shakeInterval = 0.015f;
    private float shakeIntervalTimer = 0f;
    private Vector2 currentShakeOffset = Vector2.zero;
    /// <summary>
    /// The texture last passed to Cursor.SetCursor, tracked so it can be destroyed once another
    /// replaces it.
    /// </summary>
    private Texture2D shownTexture;
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;


        // Frames are built only when the list holds the animated sprite; without them,
        // FlashCursorRed only shakes the cursor.
        if (cursors.Count > cursorIndexToAnimate)
        {
            StartCoroutine(GenerateAnimationFrames());
        }
        else
        {
            Debug.LogError($"[CursorManager] Error: You asked for Index {cursorIndexToAnimate} for animation, but list is too small.");
        }

        if (cursors != null && cursors.Count > 0 && cursors[0] != null)
        {
            SetCursor(0);
            // The default cursor is applied now and again 0.15 seconds later through ResetCursor.
            Invoke("ResetCursor", 0.15f);
        }
        else
        {
            Debug.LogWarning("[CursorManager] No cursor sprites assigned.");
        }
    }

    void Update()
    {
        if (isShaking)
        {
            // Both timers count down in scaled time, so the shake stops advancing while timeScale
            // is zero, unlike the kill animation.
            shakeTimer -= Time.deltaTime;
            shakeIntervalTimer -= Time.deltaTime;

            if (shakeTimer <= 0f)
            {
                isShaking = false;
                currentShakeOffset = Vector2.zero;

                // When the shake ends the cursor is rebuilt at its size, dropping the shake offset.
                if (!isAnimatingKill && cursors.Count > currentCursorIndex)
                {
                    ApplyCursorInternal(ProcessCursorTexture(cursors[currentCursorIndex], cursorSize, false), 1f);
                }
            }
            else
            {
                // Every 0.015 seconds a new offset of up to ±shakeStrength pixels on each axis is
                // drawn. Outside the kill animation the texture is rebuilt to apply it; during the
                // animation the next frame picks it up in ApplyCursorInternal.
                if (shakeIntervalTimer <= 0f)
                {
                    shakeIntervalTimer = shakeInterval; 

                    currentShakeOffset = new Vector2(
                        Random.Range(-shakeStrength, shakeStrength),
                        Random.Range(-shakeStrength, shakeStrength)
                    );

                    if (!isAnimatingKill && cursors.Count > currentCursorIndex)
                    {
                        Texture2D processedTexture = ProcessCursorTexture(cursors[currentCursorIndex], cursorSize, false);
                        ApplyCursorInternal(processedTexture, 1f);
                    }
                }
            }
        }
    }
    public void SetCursor(int spriteIndex)
    {

        if (cursors == null || spriteIndex >= cursors.Count)
        {
            return;
        }
        currentCursorIndex = spriteIndex;

        // Sprite 1 is anchored at its centre and every other sprite at the top-left, so any Custom
        // anchor lasts only until the next SetCursor call.
        if (spriteIndex == 1)
        {
            hotspotAnchor = HotspotAnchor.Center;
        }

        else
        {
            hotspotAnchor = HotspotAnchor.TopLeft;
        }

        // During the kill animation only the index is stored; PlayKillAnimation applies it when it
        // finishes.
        if (!isAnimatingKill)
        {
            Texture2D processedTexture = ProcessCursorTexture(cursors[spriteIndex], cursorSize, false);
            ApplyCursorInternal(processedTexture, 1f);
        }
    }
    public void ResetCursor()
    {
        SetCursor(0);
    }
    public void ShakeCursor(float duration = 0.2f, float strength = 2f)
    {
        shakeTimer = duration;
        shakeStrength = strength;
        isShaking = true;
    }
    public void FlashCursorRed()
    {
        // A flash started during another one restarts from the first, largest frame.
        if (currentAnimationRoutine != null) StopCoroutine(currentAnimationRoutine);
        currentAnimationRoutine = StartCoroutine(PlayKillAnimation());

        ShakeCursor(killAnimDuration, killShakeStrength);
    }

    private System.Collections.IEnumerator GenerateAnimationFrames()
    {
        if (cursors[cursorIndexToAnimate] == null) yield break;
        Sprite src = cursors[cursorIndexToAnimate];

        for (int i = 0; i < animationFrameCount; i++)
        {
            // t runs from 0 to 1 across the frames and is squared, so the size drops slowly at
            // first and quickly near the end. With cursorSize 32 and killScalePunch 2, frame 0 is
            // 64 px, frame 3 (t = 1/3) is round(32 × 1.889) = 60 px, and frame 9 is 32 px.
            float t = (float)i / (float)(animationFrameCount - 1);
            float scaleMultiplier = Mathf.Lerp(killScalePunch, 1.0f, t * t);
            int frameSize = Mathf.RoundToInt(cursorSize * scaleMultiplier);

            Texture2D processedFrame = ProcessCursorTexture(src, frameSize, true);
            animatedCursorFrames.Add(processedFrame);

            // One frame is built per rendered frame, which spreads the pixel copying over ten
            // frames.
            yield return null;
        }
    }

    private System.Collections.IEnumerator PlayKillAnimation()
    {
        isAnimatingKill = true;
        float timer = 0f;

        if (animatedCursorFrames.Count == 0)
        {
            isAnimatingKill = false;
            yield break;
        }

        while (timer < killAnimDuration)
        {
            // Unscaled time lets the flash play while the game is paused.
            timer += Time.unscaledDeltaTime;

            float progress = timer / killAnimDuration;
            // Progress maps linearly onto the frames: with a 0.25 s duration, at 0.1 s the
            // progress is 0.4 and the index is floor(0.4 × 9) = 3.
            int index = Mathf.FloorToInt(Mathf.Clamp01(progress) * (animationFrameCount - 1));
            index = Mathf.Clamp(index, 0, animationFrameCount - 1);

            Texture2D frame = animatedCursorFrames[index];

            float newScale = (float)frame.width / (float)cursorSize;

            ApplyCursorInternal(frame, newScale);
            yield return null;
        }

        // The flag is cleared first so that SetCursor rebuilds and applies the stored cursor
        // instead of only recording it.
        isAnimatingKill = false;
        SetCursor(currentCursorIndex);
    }

    private void ApplyCursorInternal(Texture2D texture, float scaleFactor)
    {
        Vector2 hotspot;

        if (isAnimatingKill)
        {
            // Kill frames differ in size, so centring the hotspot keeps the growing or shrinking
            // cursor on the pointer position.
            hotspot = new Vector2(texture.width * 0.5f, texture.height * 0.5f);
        }
        else
        {
            hotspot = ComputeHotspot(texture.width, texture.height, scaleFactor);
        }

        // The shake moves the hotspot rather than the image, so the cursor jitters around the
        // pointer.
        hotspot += currentShakeOffset;
        Cursor.SetCursor(texture, hotspot, cursorMode);
        // The texture built for the cursor shown before is freed once another replaces it; the kill
        // frames are kept for the next flash.
        if (shownTexture != null && shownTexture != texture && !animatedCursorFrames.Contains(shownTexture)) Destroy(shownTexture);
        shownTexture = texture;
    }

    private Texture2D ProcessCursorTexture(Sprite srcSprite, int size, bool applyTint)
    {
        Texture2D srcTex = srcSprite.texture;
        Rect rect = srcSprite.rect;
        // Only the sprite's rect is copied out of its texture, which may be an atlas; GetPixels
        // needs the source texture to be readable.
        Texture2D temp = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGBA32, false);
        Color[] pix = srcTex.GetPixels((int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
        temp.SetPixels(pix);
        temp.Apply();

        Texture2D resized = ResizeTexture(temp, size, size);
        // The copy is destroyed to avoid leaking a texture per call; the returned texture is owned
        // by the caller, and freed once another cursor replaces it.
        Destroy(temp);

        if (applyTint)
        {
            Color[] colors = resized.GetPixels();
            for (int i = 0; i < colors.Length; i++)
            {
                // Pixels above 10% alpha are multiplied channel by channel by killColor; with pure
                // red, green and blue drop to zero while red and alpha keep their values.
                if (colors[i].a > 0.1f)
                {
                    colors[i] *= killColor;
                }
            }
            resized.SetPixels(colors);
            resized.Apply();
        }

        return resized;
    }

    /// <summary>
    /// Point filtering on both textures gives a nearest-neighbour scale with no blurring; the
    /// source's filter mode and the active render texture are restored before returning.
    /// </summary>
    private Texture2D ResizeTexture(Texture2D source, int newWidth, int newHeight)
    {
        FilterMode originalFilter = source.filterMode;
        source.filterMode = FilterMode.Point;

        RenderTexture rt = RenderTexture.GetTemporary(newWidth, newHeight, 0, RenderTextureFormat.Default);
        rt.filterMode = FilterMode.Point;
        RenderTexture previousActive = RenderTexture.active;
        RenderTexture.active = rt;

        Graphics.Blit(source, rt);

        Texture2D result = new Texture2D(newWidth, newHeight, TextureFormat.RGBA32, false);
        // ReadPixels reads from the active render texture, which is why rt is made active before
        // the copy.
        result.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        result.Apply(false, false);

        RenderTexture.active = previousActive;
        RenderTexture.ReleaseTemporary(rt);

        source.filterMode = originalFilter;
        return result;
    }

    private Vector2 ComputeHotspot(int width, int height, float scaleFactor)
    {
        switch (hotspotAnchor)
        {
            case HotspotAnchor.TopLeft:
                return Vector2.zero;
            case HotspotAnchor.Center:
                return new Vector2(width * 0.5f, height * 0.5f);
            case HotspotAnchor.Custom:
                // Custom hotspots are given for a cursorSize texture and scaled by the texture's
                // ratio to that size times scaleFactor. For example, (8, 8) with cursorSize 32
                // stays (8, 8) on a 32 px texture at scale 1 and becomes (16, 16) on a 64 px
                // texture.
                float scaledX = customHotspot.x * scaleFactor * ((float)width / (float)cursorSize);
                float scaledY = customHotspot.y * scaleFactor * ((float)height / (float)cursorSize);
                return new Vector2(scaledX, scaledY);
            default:
                return Vector2.zero;
        }
    }
}
