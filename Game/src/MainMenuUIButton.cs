/*
 * Gives a menu button hover scaling and sounds by subscribing in Start to the events of its
 * required UIHoverAction. Every handler kills the running tween before it starts another, so only
 * one scale animation plays at a time.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[RequireComponent(typeof(UIHoverAction))]
public class MainMenuUIButton : MonoBehaviour
{
    [Header("Hover Scale Settings")]
    [SerializeField] float hoverScale = 1.2f;
    [SerializeField] float duration = 0.2f;
    [SerializeField] Ease easeType = Ease.OutBack;

    [SerializeField] int hoverEffectIndex = 0;
    [SerializeField] int clickEffectIndex = 0;

    private Vector3 originalScale;
    private Tween scaleTween;

    void Start()
    {
        // The scale is cached once, so every reset returns to the scale the button had at Start;
        // with hoverScale 1.2, a scale of 1 grows to 1.2.
        originalScale = transform.localScale;
        UIHoverAction hoverAction = GetComponent<UIHoverAction>();
        if (hoverAction != null)
        {
            hoverAction.OnHoverEnter += PlayHoverSoundEffect;
            hoverAction.OnHoverExit += PlayUnHoverSoundEffect;
            hoverAction.OnClick += PlayClickSoundEffect;
        }
    }

    private void OnDisable()
    {
        // When the button is disabled, it starts shrinking back to the cached scale, and this
        // replaces any hover tween.
        scaleTween?.Kill();
        scaleTween = transform.DOScale(originalScale, duration).SetEase(Ease.OutQuad);
    }
    private void Update()
    {
        // A right mouse press anywhere shrinks the button back, even if no hover exit happened.
        if (Input.GetMouseButtonDown(1))
        {
            scaleTween?.Kill();
            scaleTween = transform.DOScale(originalScale, duration).SetEase(Ease.OutQuad);
        }
    }
    #region SoundEffect
    private void PlayHoverSoundEffect()
    {
        scaleTween?.Kill();
        scaleTween = transform.DOScale(originalScale * hoverScale, duration).SetEase(easeType);
        AudioManager.Instance.PlaySFX(SoundKey.UI_Hover, hoverEffectIndex, transform.position);
    }
    private void PlayUnHoverSoundEffect()
    {
        scaleTween?.Kill();
        scaleTween = transform.DOScale(originalScale, duration).SetEase(Ease.OutQuad);
    }
    private void PlayClickSoundEffect()
    {
        scaleTween?.Kill();
        scaleTween = transform.DOScale(originalScale, duration).SetEase(Ease.OutQuad);
        AudioManager.Instance.PlaySFX(SoundKey.UI_Click, clickEffectIndex, transform.position);
    }
    #endregion
}
