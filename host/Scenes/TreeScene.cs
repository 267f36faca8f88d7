// Scene 3, the power tree: a canvas holding the TreesManager (four trees of three powers, each bought with gems: Prefabs.Power), the
// worker-upgrade list, the gem text, and a button back to the menu.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Builds the power-tree scene on one canvas. A TreesManager gets a tree prefab, a clickable
/// power-item prefab and four trees of three powers each, with each power drawn from Prefabs.Power
/// by tree and slot. An UpgradeManager gets one upgrade list per worker type, and an UpgradeListUI
/// shows them through a dropdown and an item prefab with an Unlock button. A Back button returns to
/// the menu.
/// </summary>
public static class TreeScene
{
    public static void Build()
    {
        Common.CameraAndEvents(false);
        Common.Persistent();
        var canvas = Common.Canvas("TreeCanvas");
        Fill(Obj("TooltipManager", null, typeof(TooltipManager)), true); // a power's description on hover

        var tm = Obj("TreesManager", canvas.transform, typeof(TreesManager)).GetComponent<TreesManager>();
        tm.genUiText = Obj("GemText", canvas.transform, typeof(Text)).GetComponent<Text>();
        var tree = UIPrefab("PowerTree", typeof(PowerTree));
        tree.GetComponent<PowerTree>().enabled = false;
        tm.treeObject = tree;
        var item = UIPrefab("PowerItem", typeof(Image), typeof(Button), typeof(TooltipTrigger), typeof(PowerItem));
        var pi = item.GetComponent<PowerItem>();
        pi.Baground = item.GetComponent<Image>();
        item.GetComponent<Button>().targetGraphic = pi.Baground;
        // The click is bound by target and method name rather than by a closure, so it calls
        // getPower on this item's own PowerItem.
        item.GetComponent<Button>().onClick.AddPersistentListener(pi, "getPower");
        pi.iconItem = Child(item, "Icon", typeof(Image)).GetComponent<Image>();
        pi.lockLayer = Child(item, "Lock", typeof(Image)).GetComponent<Image>();
        pi.line = Child(item, "Line", typeof(Image)).GetComponent<Image>();
        pi.Name = Child(item, "Name", typeof(Text)).GetComponent<Text>();
        pi.descriptonText = Child(item, "Description", typeof(Text)).GetComponent<Text>();
        Fill(item);
        tm.PowerObject = item;
        foreach (var (treeName, color) in new[] { ("Player", Color.cyan), ("Workers", Color.yellow), ("Collectors", Color.green), ("Scouts", Color.magenta) })
        {
            // Index is the tree's position in TreesState before it is added, so Player is 0,
            // Workers 1, Collectors 2 and Scouts 3.
            var info = new TreeInfo { NameID = treeName, Index = tm.TreesState.Count, colorFull = color, PowersNumber = 3 };
            // Each power carries its tree's Index. For example, Workers' third slot is PowerState
            // { index = 2, TreeIndex = 1 } with Power = Prefabs.Power(1, 2).
            for (int i = 0; i < 3; i++) info.powers.Add(new PowerState { index = i, TreeIndex = info.Index, Power = Prefabs.Power(info.Index, i) });
            tm.TreesState.Add(info);
        }
        Fill(tm.gameObject);

        // Worker upgrades: one list per worker type.
        var um = Obj("UpgradeManager", null, typeof(UpgradeManager)).GetComponent<UpgradeManager>();
        um.allWorkerUpgrades = new List<WorkerUpgradesSO>();
        foreach (var (type, ups) in new[] { (CollectorBase.WorkerType.Digger, new[] { "FastDig", "StrongPick" }), (CollectorBase.WorkerType.Collector, new[] { "FastWalk", "BigBag" }) })
        {
            // The enum value names the asset, giving "DiggerUpgrades" and "CollectorUpgrades".
            var w = Asset<WorkerUpgradesSO>(type + "Upgrades");
            w.workerType = type; w.upgrades = new List<UpgradeSO>();
            // Declared inside the loop, so costs restart for each worker type.
            int cost = 2;
            foreach (var u in ups)
            {
                var so = Asset<UpgradeSO>(u);
                // The post-increment prices the upgrades in list order: FastDig 2 and StrongPick
                // 3, then FastWalk 2 and BigBag 3. Id, name and description all reuse the same
                // string.
                so.upgradeId = u; so.upgradeName = u; so.description = u; so.cost = cost++;
                w.upgrades.Add(so);
            }
            um.allWorkerUpgrades.Add(w);
        }
        Fill(Obj("UpgradeSaveManager", null, typeof(UpgradeSaveManager)), true);
        var list = Obj("UpgradeList", canvas.transform, typeof(UpgradeListUI)).GetComponent<UpgradeListUI>();
        list.workerDropdown = Obj("WorkerDropdown", list.transform, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>();
        list.upgradeListContent = Obj("Content", list.transform).transform;
        var btn = UIPrefab("UpgradeItem", typeof(UpgradeBTN));
        var ub = btn.GetComponent<UpgradeBTN>();
        ub.nameText = Child(btn, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ub.costText = Child(btn, "Cost", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ub.descriptionText = Child(btn, "Description", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        ub.unlockButton = Common.Button(btn, "Unlock");
        Fill(btn);
        list.upgradeItemPrefab = btn;
        Fill(list.gameObject);

        var open = Obj("OpenScene", null, typeof(OpenScene)).GetComponent<OpenScene>();
        // Build index 0 is the MainMenu scene in Scenes.Build.
        Common.Button(canvas, "Back").onClick.AddListener(() => open.LoadSceneByIndex(0));
    }
}
