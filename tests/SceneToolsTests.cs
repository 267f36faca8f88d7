/*
 * Loads the start scene, then builds a scene in which a PoolingTest lists the same goblin prefab
 * twice. One engine step prewarms ten inactive goblins under the given parent, and asking the pool
 * manager for that prefab again returns the existing pool without adding any objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneToolsTests
{
    [Fact]
    public void APoolingTestPrewarmsTenInactiveEnemiesUnderItsParentOncePerPrefab()
    {
        InProcess.Load(0);                                                       // the start: its layers are set before a prefab
        Engine.Reset();
        var goblin = Prefabs.Enemy<Goblin>("Goblin", 30, 2, 5);
        Transform parent = null;
        Engine.BuildScene(() =>
        {
            new GameObject("PoolManager", typeof(PoolManager));
            parent = new GameObject("Pooled").transform;
            var test = new GameObject("PoolingTest", typeof(PoolingTest)).GetComponent<PoolingTest>();
            test.enemies.Add(goblin);
            test.enemies.Add(goblin);
            test.parent = parent;
        });
        Engine.Step();
        Assert.Equal(10, parent.childCount);
        Assert.All(parent.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
        // A second CreatePool for the same prefab, even with a size of 3, returns the same pool,
        // and the child count stays at 10.
        Assert.Same(PoolManager.Instance.CreatePool(goblin, 10), PoolManager.Instance.CreatePool(goblin, 3));
        Assert.Equal(10, parent.childCount);
    }
}
