using UnityEngine;

/// <summary>
/// Sniper Tower with projectile logic and laser sight visual.
/// Laser sight is hidden while the tower is deploying.
/// </summary>
public class sniperTower : TurretBase
{
    [Header("Sniper Specific Settings")]
    public GameObject ProjectilePrefab;

    [Header("Laser Sight Settings")]
    public LineRenderer laserLineRenderer;
    public float idleLaserLength = 3f;
    public float fadeSpeed = 2f;

   

    [Header("Projectile Upgrade")]
    public int numberEnemyCanDamage = 2;
    public float explosiveRadius = 5f;
    public float explosiveDamage = 15f;
    /// <summary>
    /// Passed to the bullet as its pierce limit; stays 1 until the second upgrade raises it.
    /// </summary>
    private int pierceLimit = 1;
 
    [Space(10)]
    [Header("Upgrade Stats")]
    [SerializeField] private float coolDown;
    [SerializeField] private float Reloadspeed;
    private sniperBullet.TypeProjectile type;

    private float currentAlpha = 0f;
    public override void Update()
    {
        base.Update(); 
        HandleLaserSight();
    }

    /// <summary>
    /// Fades the laser in and out and hides it during the deploy animation. The state is checked by
    /// both its short and its full base-layer name, so the match works whichever form the animator
    /// reports.
    /// </summary>
    private void HandleLaserSight()
    {
        if (laserLineRenderer == null || muzzle == null) return;

        // Ensure 2 points for the line
        laserLineRenderer.positionCount = 2;

        // 1. Determine target visibility alpha 
        bool shouldShow = false;

        // Only check animation state if anim is assigned
        if (anim != null)
        {
            // Get the current state info
            AnimatorStateInfo stateInfo = anim.GetCurrentAnimatorStateInfo(0);

            // Are we in the "Deploy" state? (Check path and base layer name)
            if (stateInfo.IsName("Sniper_Tower_Rig|01 - Deploy_Sniper_Tower") || 
                stateInfo.IsName("Base Layer.Sniper_Tower_Rig|01 - Deploy_Sniper_Tower"))
            {
                // Deploying, HIDE
                shouldShow = false;
            }
            else
            {
                // Any other state, SHOW
                shouldShow = true;
            }
        }
        else
        {
            // No animator? Default to show
            shouldShow = true;
        }

        float targetAlpha = shouldShow ? 1f : 0f; // 1 = visible, 0 = hidden

        // 2. MoveTowards guarantees it will EVENTUALLY reach 1 or 0.
        currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, Time.deltaTime * fadeSpeed);



        // 3. Update visuals
       
        // A. Create the fading gradient
        Gradient gradient = new Gradient();
        // Alpha runs from currentAlpha at the muzzle to 0 at the far end, so the beam always
        // tapers.
        gradient.SetKeys(
            new GradientColorKey[] { new GradientColorKey(Color.red, 0.0f), new GradientColorKey(Color.red, 1.0f) },
            new GradientAlphaKey[] { new GradientAlphaKey(currentAlpha, 0.0f), new GradientAlphaKey(0.0f, 1.0f) }
        );
        laserLineRenderer.colorGradient = gradient;


        // B. Handle Renderer and Positions
        if (currentAlpha > 0.01f)
        {
            if (!laserLineRenderer.enabled) laserLineRenderer.enabled = true;

            // Always update start position so it doesn't detach while fading out
            laserLineRenderer.SetPosition(0, muzzle.position);

            // If aiming at a target, points go to target. Otherwise, idle length.
            if (target != null)
            {
                laserLineRenderer.SetPosition(1, target.position);
            }
            else
            {
                Vector3 endPos = muzzle.position + (muzzle.forward * idleLaserLength);
                laserLineRenderer.SetPosition(1, endPos);
            }
        }
        else
        {
            // Disable renderer to save performance if nearly invisible
            if (laserLineRenderer.enabled) laserLineRenderer.enabled = false;
        }
    }

    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause)
            return;



        if (target != null && currentAmmo > 0)
        {
            var projectile = Instantiate(ProjectilePrefab, muzzle.position, Quaternion.identity);
            sniperBullet bullet = projectile.GetComponent<sniperBullet>();
            // type keeps its default until an upgrade, and the first enum member is Normal, so the
            // first shots are normal bullets.
            bullet.SetValues(type, pierceLimit, explosiveRadius, explosiveDamage, currentDamage);

            bullet.Initialize(target, currentDamage, missChance,
                    turretStats.lifetime, turretStats.speed, this, storedElement, null);
            currentAmmo--;
            base.AttackSingleTarget();
        }
    }

    #region Upgrade

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        // Always call the base first to release wires/level up correctly
        base.ApplySpecialUpgrade(upgradeIndex);

        switch (upgradeIndex)
        {
            case 0: FirstSpecialUpgrade(); break;
            case 1: SecondSpecialUpgrade(); break;
            case 2: ThirdSpecialUpgrade(); break;
            
        }
    }

    private void FirstSpecialUpgrade()
    {
        attackCooldown = coolDown;
        reloadingTime = Reloadspeed;
    }

    /// <summary>
    /// Normal bullets now pierce numberEnemyCanDamage enemies, 2 by default.
    /// </summary>
    private void SecondSpecialUpgrade() 
    {
        type=sniperBullet.TypeProjectile.Normal;
        pierceLimit = numberEnemyCanDamage;
    }

    /// <summary>
    /// Only the type changes; the pierce count from the second upgrade no longer applies, since
    /// explosive bullets ignore it.
    /// </summary>
    private void ThirdSpecialUpgrade()
    {
        type = sniperBullet.TypeProjectile.Explosive;
    }

    #endregion
}
