/*
 * Runs a one-off parity bet on an existing tower. When it has an animator, Start picks "Even" or
 * "Odd" at random, plays that animation and takes the bet target from ObjectPlacer. Update and
 * DetectTarget are left empty, so it never acts as a turret. Done compares the target's
 * killsThisPhase parity with the bet and plays a matching win or lose animation and sound.
 * FinishAnim then removes this tower, and on a loss the gambled tower too.
 */
using Assets.Scripts.MineralSpoils;
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class GambleTower : TurretBase
{
    TurretBase currentTower;

    private string[] states = { "Even", "Odd" };
    [SerializeField] private List<ParticleSystem> EndParticals;
    private string betState = "Even";
    private string killState = "";

    public override void Start()
    {
        if (anim != null)
        {
            string chosenState = states[UnityEngine.Random.Range(0, states.Length)];
            anim.Play(chosenState);
            // SetTowerToGamble, called on the next line, switches this HUD off again at its end.
            GambleUnitsHud.Instance.gameObject.SetActive(true);
            // Passes the randomly chosen animation state as the bet, so the bet always matches
            // what the player sees.
            SetTowerToGamble(ObjectPlacer.Instance.towerToGamble, chosenState);
            TurretUpgradeHandler.selectedObject.Deselect();
        }
    }
    public override void Update() { }
    public override void DetectTarget() { }

    public void SetTowerToGamble(TurretBase targetTower ,string bet)
    {
        Debug.LogError("set tower to gamble: " + targetTower +" and its even: "+bet);
        currentTower = targetTower;
        betState = bet;
        GambleUnitsHud.Instance.gameObject.SetActive(false);
    }

    void Done()
    {
       

        Debug.LogError("combact phase done check" +  " and destory the gamble tower! current tower kills: " + currentTower.killsThisPhase);
        // kill state: the state you get at the end of the phase 
        // bet state: the state that you bet at the start 
        Debug.LogError(" the old stat is: " + betState);

        // Parity of the target's kills, for example 7 kills gives 7 % 2 = 1, so "Odd"; 0 kills
        // gives "Even".
        killState = (currentTower.killsThisPhase % 2 == 0) ? "Even" : "Odd";
        //if the bet state matches the kill state then you win 
        if (killState == betState)
        {
            Debug.Log($"Turret {currentTower.name} matches the current state: {betState}");

            switch (betState)
            {
                case "Even":
                    if (AudioManager.Instance)
                    {
                        AudioManager.Instance.PlaySFX(SoundKey.Gamble_Win);
                    }
                    anim.Play("WinEven");                    
                    break;

                case "Odd":
                    if (AudioManager.Instance)
                    {
                        AudioManager.Instance.PlaySFX(SoundKey.Gamble_Lose);
                    }
                    anim.Play("WinOdd");
                    
                    break;
            }           
        }
        else
        {
            Debug.Log($"Turret {currentTower.name} does NOT match the current state. Expected: {betState}, Got: {killState}");

            switch (betState)
            {
                case "Odd":
                    if (AudioManager.Instance)
                    {
                        AudioManager.Instance.PlaySFX(SoundKey.Gamble_Win, 0, transform.position);
                    }
                    anim.Play("LoseOdd");
                   
                    break;

                case "Even":
                    if (AudioManager.Instance)
                    {
                        AudioManager.Instance.PlaySFX(SoundKey.Gamble_Lose, 0, transform.position);
                    }
                    anim.Play("LoseEven");
                    break;
            }
        }
    }

    public void FinishAnim()
    {
        // Relies on Done having set killState; before that it is still empty, which never equals a
        // bet, so this branch destroys the gambled tower.
        if (killState != betState)
            Destroy(currentTower.gameObject, 1f);

        // Both destroys wait 1 second, so this tower and a lost target disappear together.
        Destroy(this.gameObject ,1f);
    }
   
    void GiveGold()
    {
        // Credits twice the tower's goldCost, for example a cost of 50 adds 100 "Gold".
        EconomyManager.Instance.AddMineral("Gold", currentTower.goldCost * 2);
    }

    void GiveTechParts()
    {
        EconomyManager.Instance.AddMineral("Tech", currentTower.techCost / 2);
    }
    void GiveBuff()
    {
        // Doubles damage in place, so each call stacks: 10 becomes 20, then 40.
        currentTower.currentDamage *= 2;
    }
}
