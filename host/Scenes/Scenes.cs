// The build's scene list as the code loads it, and the builder the engine stand-in calls when a scene is loaded.
using UnityEngine;

public static class Scenes
{
    public static readonly string[] Names = { "MainMenu", "Tutorial", "Level_Test_01", "PowerTree", "Level_Test_02", "Story" };

    // The layers the code names (LayerMask.NameToLayer/GetMask), in the order the host registers them from 8 on
    // (0 is Default).
    public static readonly string[] Layers = { "Ground", "Enemy", "Stealth", "Building", "Obstacle", "Bombg", "Tower", "Block", "Avoid Main Char" };

    // The tags the code looks up.
    public static readonly string[] Tags = { "MainCamera", "MainGamePlayCanvas", "ObjectPlacer", "Base", "Spawner", "Enemy", "Ground", "Obstacle",
        "Tower", "MainCharacter", "Player", "HealthbarArmorController", "PowerUpsUIContainor", "WeaponUI", "TowerProjectile", "Projectile",
        "Effect", "Magnet", "PathTaken", "UnderGroundDeath", "Drone" };

    public static void Build(int buildIndex)
    {
        switch (buildIndex)
        {
            case 0: MenuScene.Build(); break;
            case 1: LevelScene.Build(true); break;
            case 2: LevelScene.Build(false); break;
            case 3: TreeScene.Build(); break;
            case 4: LevelScene.Build(false, 3, Prefabs.Level2Waves); break;
            case 5: StoryScene.Build(); break;
        }
    }
}
