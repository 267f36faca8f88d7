/// <summary>
/// EnemyBase and GambleTower name these namespaces in using lines; none of the game's types live in
/// them, so they are declared empty here for those lines to resolve.
/// </summary>
namespace Gameplay.AI { }
namespace Assets.Scripts.MineralSpoils { }
