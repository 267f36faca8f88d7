/*
 * Opens a portal by scaling it from zero to its authored size with a bounce, plays sound and
 * particles, and spawns an enemy that is then told to escape to this portal. Closing shrinks it
 * back and destroys it. isOpen makes each of the two transitions run once per cycle, so repeated
 * open or close calls do nothing.
 */
using UnityEngine;
using DG;
using DG.Tweening;
using System.Threading.Tasks;

public class LotterPortal : MonoBehaviour
{
    public GameObject Lotter;
    public Transform spawnPoint;
    public AudioSource openSound;
    public AudioSource closeSound;
    public ParticleSystem openParticles;
    public ParticleSystem closeParticles;
    private Vector3 initialScale;
    public float animationDuration = 0.3f;
    private bool isOpen = false;
    public void SpawnLotter()
    {
        // Spawn runs 1 s after opening, and DoSpawn waits one more second before setting the
        // escape target, so the target is set about 2 s after OpenPortal.
        Invoke("DoSpawn", 1f);

    }

    private async void DoSpawn()
    {
        GameObject looter = Instantiate(Lotter, spawnPoint.position, Quaternion.identity);
        await Task.Delay(1000);
        looter.GetComponent<looterEnemy>().setEscapeToPortalPoint(transform);
    }
    void Awake()
    {
        // Authored scale saved before hiding, used as the target of the open animation.
        initialScale = this.transform.localScale;
        this.transform.localScale = Vector3.zero;
    }

    public void OpenPortal()
    {
        if (isOpen) return;
        this.transform.localScale = Vector3.zero;
        isOpen = true;

        // เล่นเสียงและเอฟเฟกต์
        openSound?.Play();
        openParticles?.Play();

        SpawnLotter();

        // สเกลพอร์ทัลแบบ Bounce
        this.transform.DOScale(initialScale, animationDuration)
            .SetDelay(0.5f)
            .SetEase(Ease.OutBack);
    }
    public void ClosePortalAndDestroy()
    {
        if (!isOpen) return;
        isOpen = false;

        // เสียงและเอฟเฟกต์ปิด
        closeSound?.Play();
        closeParticles?.Play();

        transform.DOScale(Vector3.zero, animationDuration)
        .SetEase(Ease.InBack)
        .OnComplete(() =>
        {
            Destroy(this.gameObject, 0.5f);
        });
    }
}
