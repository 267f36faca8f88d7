/*
 * Each attack spawns a shootgun projectile that is told how many extra pellets to fan out and over
 * what angle. After the third upgrade, every fifth counted attack is explosive. Update copies the
 * shooting and reloading animator bools onto the wheel's animator each frame.
 */
using UnityEngine;

public class dotTower : TurretBase
{
    public GameObject projectoleObject;
    [SerializeField] private int Numberbullets = 6;
    private float angle = 20;

    [Header("upgrate Tower")]
    [SerializeField] private int NumberbulletsPerShot = 10;
    [SerializeField] private float angleShot = 60;

    [Space(2)]
    [SerializeField] private float ReloadTime = 1f;
    [Space(2)]
    private bool explosive;
    private bool isExplosiveShot;



    /// <summary>
    /// Both animators are looked up with GetComponent on every access rather than cached.
    /// </summary>
    private Animator anim => GetComponent<Animator>();
    private Animator wheelAnimator => wheel.GetComponent<Animator>();

    private int shotCount;

    public override void Update()
    {
        base.Update();
        wheelAnimator.SetBool("IsShooting", anim.GetBool("IsShooting"));
        wheelAnimator.SetBool("IsReloading", anim.GetBool("IsReloading"));
    }

    public override void AttackSingleTarget()
    {
        Debug.LogError("Attack!");
        // The count goes up before the pause check, so paused calls also advance it. Without the
        // explosive upgrade it is never reset, so the first attack after that upgrade is explosive
        // once the count has reached 5.
        shotCount++;
        if (PauseMenuManager.GameIsPause)
        {
            return;
        }

        if (target != null && currentAmmo > 0)
        {

            GameObject projectile = Instantiate(projectoleObject, muzzle.position, Quaternion.identity);
            shootgun bullet = projectile.GetComponent<shootgun>();
            if (explosive)
            {
                // After the explosive upgrade, a shot is explosive once shotCount reaches 5, then the
                // count restarts at 0.
                if (shotCount < 5)
                {
                    isExplosiveShot = false;
                }
                else
                {
                    isExplosiveShot = true;
                    shotCount = 0;
                }
            }
            else
            {
                isExplosiveShot = false;
            }
            // Pellet count and spread go to the projectile before Initialize, and its Start reads
            // them to spawn the extra pellets.
            bullet.getvalues(this, Numberbullets, angle, isExplosiveShot);
            bullet.Initialize(target, currentDamage, missChance, turretStats.lifetime, turretStats.speed, this, storedElement, null);
            Debug.LogError("shot with d: " + currentDamage);
            currentAmmo--;
            base.AttackSingleTarget();

        }
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);
        switch (upgradeIndex)
        {
            case 0:
                FirstSpecialUpgrade();
                break;
            case 1:
                SecondSpecialUpgrade();
                break;
            case 2:
                ThirdSpecialUpgrade();
                break;

            default:
                break;
        }
    }
    private void FirstSpecialUpgrade()
    {
        // With the default values, this widens the spread from 20 to 60 degrees and raises pellets
        // from 6 to 10.
        angle = angleShot;
        Numberbullets = NumberbulletsPerShot;
    }


    void SecondSpecialUpgrade()
    {
        reloadingTime = ReloadTime;
    }
    void ThirdSpecialUpgrade()
    {
        explosive = true;
    }


}
