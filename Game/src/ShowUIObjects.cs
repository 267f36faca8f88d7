/*
 * Reveals a set of UI canvas groups one after another with DOTween while lowering the music.
 * OnEnable saves the current music volume and starts the sequence. Update then lowers the volume
 * at one unit per second toward zero. OnDisable restores the saved volume. Each element fades in,
 * shakes, waits, then fires OnStartFade and a sound effect.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ShowUIObjects : MonoBehaviour
{
    public float delayBetween = .3f;
    public float fadeTime = .5f;
    public CanvasGroup[] elements;
    public SoundKey soundChanal;
    bool musicFadingIn = true;
    float volume;
    float savedVolume;
    [Header("Vaibration effect")]
    public float timeToVaibr = 0.25f;
    public float numberOfVaibr = 30f;
    public float viberForce = 4;
    public bool EditSound = true;
    public UnityEvent OnStartFade;
    
    void OnEnable()
    {
        // Without an AudioManager no volume is saved and no reveal sequence is built.
        if (!AudioManager.Instance) return;
        savedVolume = AudioManager.Instance.musicSource.volume;
        volume = savedVolume;
        musicFadingIn=false;
        ShowSequence();
    }  
    void OnDisable()
    {      
           musicFadingIn =true;
            volume = savedVolume;
            if (AudioManager.Instance) AudioManager.Instance.SetMusicVolume(savedVolume);
    }
    void ShowSequence()
    {
        

        Sequence seq = DOTween.Sequence();
        foreach (var element in elements)
        {
            // Alpha is zeroed before the scene check, so a skipped "Languages" element stays
            // invisible.
            element.alpha = 0f;
            RectTransform rt = element.GetComponent<RectTransform>();
            if( element.transform.name == "Languages")
            {
                if (SceneManager.GetActiveScene().buildIndex != 0)
                    continue;
            }
            seq.Append(element.DOFade(1f, fadeTime));
            // Join runs the shake together with the fade. With the defaults, each element takes
            // 0.5 s of fade plus 0.3 s of wait, so the third element starts at 1.6 s.
            seq.Join(rt.DOPunchAnchorPos(new Vector2(-viberForce, viberForce), timeToVaibr, Mathf.RoundToInt(numberOfVaibr), .5f)); 
            seq.AppendInterval(delayBetween);
            seq.AppendCallback(() => { OnStartFade?.Invoke(); AudioManager.Instance.PlaySFX(soundChanal, 0); });

        }

        seq.Play();
    }

    private void Update()
    {
        // EditSound off leaves the music volume untouched every frame.
        if (!EditSound || !AudioManager.Instance) return;
        if (musicFadingIn)
        {
            volume += Time.deltaTime;
        }
        else
        {
            volume -= Time.deltaTime;

        }
        volume = Mathf.Clamp(volume,0f, 1f) ;
        AudioManager.Instance.SetMusicVolume(volume);
        
    }
}
