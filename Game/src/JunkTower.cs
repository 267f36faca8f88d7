/*
 * Runs a tower with limited ammo that breaks when it runs dry, then repairs itself after a delay.
 * Each AttackSingleTarget call fires one projectile, takes one round off currentAmmo and updates
 * an on-screen counter. When the last round is spent, DisableTower sets isCounting, and Update
 * adds up frame time until breakDuration has passed. It then refills the ammo to lastMaxAmmo and
 * lets the tower target again. Special upgrades shorten the break, double the refill amount or
 * lower the attack cooldown.
 */
using UnityEngine;
using TMPro;

public class JunkTower : TurretBase
{
    public GameObject projectilePrefab;
    public float breakDuration = 10f;
    public float breakDurationAfterUpgrade = 5f;
    [SerializeField] float attackCoolDownUpgrade = .5f;

    /// <summary>
    /// This is the refill amount used after every break. A value of 0 counts as unset and is filled
    /// in from currentAmmo during Awake.
    /// </summary>
    public int lastMaxAmmo;
    [Header("UI")]
    [SerializeField] WorldToUI ammoUIPrefab;
    WorldToUI myAmmoUI;
    TextMeshProUGUI ammoText;

    public bool isBroke = false;
    /// <summary>
    /// Counts seconds of the current break. It is only advanced while isCounting is true and goes
    /// back to 0 when the break ends.
    /// </summary>
    float timer = 0f;
    bool isCounting = false;


    [SerializeField]
    ParticleSystem  brokenPS;

    public override void Awake()
    {
        base.Awake();
        // Runs after base.Awake, so the refill amount is taken from currentAmmo as it stands at
        // that point.
        if(lastMaxAmmo == 0)
        {
            lastMaxAmmo = currentAmmo;
        }
        // The particle system starts stopped. Both DisableTower and the end of a break call Play
        // on it.
        brokenPS.Stop();
    }
    public override void Start()
    {
        base.Start();
        myAmmoUI = Instantiate(ammoUIPrefab, UIUnitsHud.Instance.transform);
        myAmmoUI.transform.SetParent(UIUnitsHud.Instance.transform);
        // A GameObject tagged MainGamePlayCanvas must exist when Start runs. Otherwise FindWithTag
        // returns null and GetComponent throws.
        myAmmoUI.canvas = GameObject.FindWithTag("MainGamePlayCanvas").GetComponent<Canvas>();
        myAmmoUI.worldObject = transform;
        myAmmoUI.targetTower = this;
        UIUnitsHud.Instance.uiForTowers.Add(myAmmoUI);

        // Get the text component from child: the first child in myAmmoUI
        ammoText = myAmmoUI.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        ammoText.text = currentAmmo.ToString();

        // The counter text is created hidden and only shows after EnableAmmo is called.
        DisableAmmo();
    }
    public override void Update()
    {
        base.Update();

        // For example, with breakDuration 10 the tower stays broken for about 10 seconds of summed
        // frame time. After FirstSpecialUpgrade the same break lasts 5 seconds.
        if (isCounting)
        {
            isBroke = true;
            timer += Time.deltaTime;
            if (timer >= breakDuration)
            {
                isBroke = false;
                isCounting = false;
                timer = 0f;
                anim.SetBool("IsDie", false);
                // The refill uses lastMaxAmmo rather than the starting ammo, so the doubled amount
                // from SecondSpecialUpgrade carries over into every later refill.
                currentAmmo = lastMaxAmmo;
                ammoText.text = currentAmmo.ToString();
                brokenPS.Play();
                CanTarget(true);
            }
        }    
    }

    public override void AttackSingleTarget()
    {
        if (PauseMenuManager.GameIsPause) return;

        if (target != null && currentAmmo > 0)
        {
            GameObject projectile = Instantiate(projectilePrefab, muzzle.position, Quaternion.identity);
            // A miss chance of 0 is passed, so Projectile.Initialize sets flyStraight whenever
            // Random.value is above 0. A target on the Stealth layer overrides this to 0.8.
            projectile.GetComponent<Projectile>().Initialize(target, currentDamage, 0, turretStats.lifetime, turretStats.speed, this, storedElement);
            currentAmmo--;
            ammoText.text = currentAmmo.ToString();
            // Base
            base.AttackSingleTarget();

            // Check if out of ammo => disable
            if (currentAmmo <= 0)
            {
                // The shot that empties the magazine still goes out first; only then does the
                // tower break.
                DisableTower();
            }
        }
    }

    public override void ApplySpecialUpgrade(int upgradeIndex)
    {
        base.ApplySpecialUpgrade(upgradeIndex);

        // Index 0 shortens the break, index 1 doubles the ammo and index 2 replaces the cooldown.
        // Any other index only reaches the base method.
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
        }
    }

    void FirstSpecialUpgrade()
    {
        breakDuration = breakDurationAfterUpgrade;
    }

    void SecondSpecialUpgrade()
    {
        // For example, a refill amount of 6 becomes 12, and the magazine is topped up to 12
        // straight away.
        lastMaxAmmo *= 2;
        currentAmmo = lastMaxAmmo;
        ammoText.text = currentAmmo.ToString();
    }

    void ThirdSpecialUpgrade()
    {
        attackCooldown = attackCoolDownUpgrade;
    }

    void CheckOtherJunkSpecials()
    {
        Collider[] allBuildingsRange = Physics.OverlapSphere(transform.position, attackRange, LayerMask.GetMask("Building"));
        foreach (var col in allBuildingsRange)
        {
            TurretBase tower = col.GetComponent<TurretBase>();
            if (tower != null)
            {
                JunkTower junkTower = tower as JunkTower;
                if (junkTower != null
                    && junkTower.specialUpgradesApplied.Contains(1)
                    && junkTower != this)
                {
                    int newAmmo = (int)(junkTower.currentAmmo * 1.25f);
                    if(newAmmo > junkTower.lastMaxAmmo)
                    {
                        newAmmo = junkTower.lastMaxAmmo;
                    }
                    junkTower.currentAmmo = newAmmo;
                }
            }
        }
    }

    /// <summary>
    /// These two methods only show or hide the counter text. They do not change ammo or the tower's
    /// state.
    /// </summary>
    public void DisableAmmo()
    {
        ammoText.enabled = false;
    }
    public void EnableAmmo()
    {
        ammoText.enabled = true;
    }

    void DisableTower()
    {
        isCounting = true;
        anim.SetBool("IsDie", true);
        // Targeting stays off until Update finishes counting the break.
        CanTarget(false);
        brokenPS.Play();
        if (AudioManager.Instance)
        {
            AudioManager.Instance.PlaySFX(SoundKey.WreckEffect, -1, transform.position);
        }
    }
}
