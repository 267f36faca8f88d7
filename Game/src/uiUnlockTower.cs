/*
 * Fills two rows of a level-end screen with tower entries. One row holds the towers configured for
 * the current level and the other holds those of the next level. Entries come from
 * TowerUnlockSystem's levelsUnlock list, indexed by MultiLevelManager's current level. A win shows
 * OnAvilable sprites and a loss shows OnNotAvilable. Each entry is a towerUi copy whose child 0
 * Image gets the sprite and child 1 text gets the localized tower name.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class uiUnlockTower : MonoBehaviour
{
    [SerializeField] GameObject towerUi;
    [SerializeField] Transform unlockedPerint;
    [SerializeField] Transform NextLevelUnlockedPerint;
    towerUnlock NextTowersUnlock;
    towerUnlock TowersUnlocked;
    [SerializeField] private TextMeshProUGUI[] _textMeshProUguis;

    public void towerUnlock(bool IsWin)
    {
        // After a win where NextLevelIndex returns 0, the text labels are hidden and no entries
        // are built.
        if (IsWin && MultiLevelManager.Instance.NextLevelIndex() == 0)
        {
            foreach (var text in _textMeshProUguis)
            {
                text.gameObject.SetActive(false);
            }

            return;
        }

        int levelIndex = MultiLevelManager.Instance.ThisLevelIndex();

        // A row whose level has no entry in levelsUnlock stays empty.
        TowersUnlocked = NextTowersUnlock = new towerUnlock();
        if (levelIndex < TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock.Count)
        {
            TowersUnlocked = TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock[levelIndex];
        }

        // Level index 5 skips one config entry, so its next row comes from entry 7. Index 4, for
        // example, reads entry 5.
        if (levelIndex == 5)
        {
            // If entry 7 doesn't exist, the next row stays empty.
            if (levelIndex + 2 < TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock.Count)
            {
                NextTowersUnlock = TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock[levelIndex + 2];
            }
        }
        else if (levelIndex + 1 < TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock.Count)
        {
            NextTowersUnlock = TowerUnlockSystem.instance.globalUnlockConfig.levelsUnlock[levelIndex + 1];
        }


        if (IsWin)
        {
            // Existing children are not removed, so each call adds more entries to both rows.
            foreach (var tower in TowersUnlocked.towers)
            {
                GameObject go = Instantiate(towerUi, unlockedPerint);
                // The towerUi prefab must have an Image at child 0 and a TextMeshProUGUI at child
                // 1.
                go.transform.GetChild(0).GetComponent<Image>().sprite = tower.OnAvilable;
                // The label joins the translation of "Towers/" plus the turret name with the
                // translation of "GamePlay/tower", separated by a space.
                go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                    LocalizationManager.GetTranslation("Towers/" + tower.towerBase.turretStats.turretName)
                    + " " + LocalizationManager.GetTranslation("GamePlay/tower");
            }

            foreach (var tower in NextTowersUnlock.towers)
            {
                GameObject go = Instantiate(towerUi, NextLevelUnlockedPerint);
                go.transform.GetChild(0).GetComponent<Image>().sprite = tower.OnAvilable;
                go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                    LocalizationManager.GetTranslation("Towers/" + tower.towerBase.turretStats.turretName)
                    + " " + LocalizationManager.GetTranslation("GamePlay/tower");
            }
        }
        else
        {
            // The loss branch builds the same rows but uses the OnNotAvilable sprite.
            foreach (var tower in TowersUnlocked.towers)
            {
                GameObject go = Instantiate(towerUi, unlockedPerint);
                go.transform.GetChild(0).GetComponent<Image>().sprite = tower.OnNotAvilable;
                go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                    LocalizationManager.GetTranslation("Towers/" + tower.towerBase.turretStats.turretName)
                    + " " + LocalizationManager.GetTranslation("GamePlay/tower");
            }

            foreach (var tower in NextTowersUnlock.towers)
            {
                GameObject go = Instantiate(towerUi, NextLevelUnlockedPerint);
                go.transform.GetChild(0).GetComponent<Image>().sprite = tower.OnNotAvilable;
                go.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text =
                    LocalizationManager.GetTranslation("Towers/" + tower.towerBase.turretStats.turretName)
                    + " " + LocalizationManager.GetTranslation("GamePlay/tower");
            }
        }
    }
}
