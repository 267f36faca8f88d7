// Job: mining. Blocks generated, workers queued for their cost, clicked blocks dug by the diggers, minerals carried to
// the base, trap blocks, the scout's reveal, refusals when the wallet is short, and the worker boosts.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class JobMiningTests
{
    [Fact]
    public void MiningPhaseDigsClickedBlocksAndCarriesTheirMineralsToTheWallet()
    {
        // Block1 (-4, -14) holds gold, Block7 (2, -14) an explosion trap in the level's generated field.
        var output = HostRun.PlayArgs(HostRun.NewDataDir(), "2", "wait 1",
            "click WorkerButton(Clone) 0", "click WorkerButton(Clone) 1", "click WorkerButton(Clone) 3",
            "mouse -4 0.5 -14", "click", "mouse 2 0.5 -14", "click",
            "click WorkerButton(Clone) 2", "click WorkerButton(Clone) 2", "click WorkerButton(Clone) 2", "click WorkerButton(Clone) 2",
            "wait 36");
        // Digger 5, collector 5, scout 8, then guards at 10 until the wallet (50) is short: the fourth guard is refused.
        var paid = output.After("GoldText: 45").After("GoldText: 40").After("GoldText: 32").After("GoldText: 22").After("GoldText: 12").After("GoldText: 2");
        Assert.Contains("QueueNumber: 3", paid);
        Assert.DoesNotContain("QueueNumber: 4", paid);
        Assert.Contains("NameCanvas/NameLabel(Clone): ", paid);                   // each worker wears its name
        Assert.Contains("GoldAlert(Clone)/Sign: Gold?", paid);                     // the scout's scan
        Assert.Contains("GoldText: 7", paid.After("Mineral triggered: Gold"));     // a piece of gold carried home
        Assert.Contains("Explosion trap triggered!", paid);
        Assert.DoesNotContain("[exception]", output);
        Assert.DoesNotContain("[error]", paid);
    }

    static void Point(Block b)
    {
        var p = b.transform.position;
        Host.Command(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1} {2}", p.x, p.y, p.z));
        Host.Command("click");
    }

    [Fact]
    public void GeneratedFieldLinksNeighboursAndGivesABlockAMineralOrATrapButNeverSilver()
    {
        InProcess.Load(2);
        var blocks = BlockManager.Instance.GetAllBlocks();
        var origin = blocks[0].transform.position;
        for (int i = 0; i < blocks.Count; i++)
        {
            var b = blocks[i];
            Assert.Equal(origin + new Vector3(i % 10, 0, i / 10), b.transform.position);
            Assert.Equal(i % 10 > 0 ? blocks[i - 1] : null, b.leftNeighbor);
            Assert.Equal(i >= 10 ? blocks[i - 10] : null, b.downNeighbor);
            Assert.Equal(b.GetNeighbors().Count, b.Neighbors.Count);
            Assert.False(b.mineral != Block.MineralType.None && b.trap != Block.TrapType.None);
            Assert.NotEqual(Block.MineralType.Silver, b.mineral);
            Assert.Equal(b.mineral != Block.MineralType.None, b.isGoodBlock);
        }
        Assert.Contains(blocks, b => b.trap != Block.TrapType.None);
        Assert.Contains(blocks, b => b.mineral != Block.MineralType.None);
        // A rail block is a new empty block, not one of the field's.
        var rail = Object.FindObjectOfType<BlockGenerator>().GenerateBlock(new Vector3(0, 0, 30), 1, false, 0, 0, isRail: true);
        Assert.True(rail.isEmpty);
        Assert.Equal(new Vector3(0, 0, 30), rail.transform.position);
        Assert.DoesNotContain(rail, BlockManager.Instance.GetAllBlocks());
        Assert.Equal(origin, blocks[0].transform.position);
    }

    [Fact]
    public void ClickedBlocksGrowATreeFromAnOpenSideTheDiggerFollowsAndAClickInTheTreeCutsIt()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var blocks = BlockManager.Instance.GetAllBlocks();
        var trees = MiningManager.Instance.AllTrees;
        Point(blocks[11]);                      // closed on four sides: no tree
        Assert.Empty(trees);
        Point(blocks[0]); Point(blocks[1]); Point(blocks[11]);
        var tree = Assert.Single(trees);
        Assert.Equal(new[] { blocks[0], blocks[1], blocks[11] }, tree.Blocks);
        Point(blocks[1]);                       // cuts it there
        Assert.Equal(new[] { blocks[0] }, tree.Blocks);

        var digger = Object.Instantiate(CollectorBase.Instance.workers[0].prefab[0]).GetComponent<Digger>();
        Host.Wait(0.5f);
        Assert.Same(tree, digger.CurrentTree);
        Assert.Same(blocks[0], digger.CurrentBlock);
    }

    [Fact]
    public void TrapBlockSpringsItsTrapOnTheWorkersAround()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var blocks = BlockManager.Instance.GetAllBlocks();
        Collector Near(Block b)
        {
            var c = Object.Instantiate(CollectorBase.Instance.workers[1].prefab[0]).GetComponent<Collector>();
            c.transform.position = b.transform.position + new Vector3(1, -0.5f, 0);
            return c;
        }
        Block a = blocks[0], p = blocks[9];
        a.mineral = p.mineral = Block.MineralType.None;
        a.trap = Block.TrapType.Explosion; p.trap = Block.TrapType.Poison;
        Collector ca = Near(a), cp = Near(p), far = Near(blocks[4]);
        Host.Wait(0.2f);
        p.PoisonTrapObject.GetComponent<Trap>().minusSpeed = 0.5f;
        float speed = cp.speed;
        a.BreakBlock(true); p.BreakBlock(true);
        Host.Wait(1f);
        Assert.Equal(80f, ca.health);           // the explosion's damage
        Assert.Equal(UnitBase.UnitBaseStatus.Poisoned, cp.UnitStatus);
        Assert.Equal(speed - 0.5f, cp.speed, 3); // slowed by the trap's own amount
        Assert.Equal(100f, far.health);
        Assert.Equal(UnitBase.UnitBaseStatus.Normal, far.UnitStatus);
    }

    [Fact]
    public void WorkerIsRefusedWhenTheWalletIsShortAndAHalfPriceDiscountIsUsedUp()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var eco = EconomyManager.Instance;
        eco.SpendMineral("Gold", eco.GetMineralAmount("Gold") - 3);
        Host.Command("click WorkerButton(Clone) 0");   // a digger costs 5
        Host.Wait(3);
        Assert.Equal(3f, eco.GetMineralAmount("Gold"));
        Assert.Null(Object.FindObjectOfType<Digger>());
        try
        {
            CollectorBase.hasDiggerDiscount = 1;
            Host.Command("click WorkerButton(Clone) 0");
            Assert.Equal(0.5f, eco.GetMineralAmount("Gold"));
            Assert.Equal(0, CollectorBase.hasDiggerDiscount);
            Host.Wait(3);
            Assert.NotNull(Object.FindObjectOfType<Digger>());
        }
        finally { CollectorBase.hasDiggerDiscount = 0; }
    }

    [Fact]
    public void BoostsSpeedTheWorkersForTheirDurationOnly()
    {
        InProcess.Load(2);
        var digger = Object.Instantiate(CollectorBase.Instance.workers[0].prefab[0]).GetComponent<Digger>();
        var collector = Object.Instantiate(CollectorBase.Instance.workers[1].prefab[0]).GetComponent<Collector>();
        Host.Wait(0.2f);
        float ds = digger.speed, dig = digger.diggingSpeed, cs = collector.speed;
        DiggerManager.Instance.BoostDiggers(2, 1);
        DiggerManager.Instance.BoostDiggersDigging(3, 1);
        CollectorManager.Instance.BoostCollectors(2, 2);
        Assert.Equal(2 * ds, digger.speed);
        Assert.Equal(3 * dig, digger.diggingSpeed);
        Assert.Equal(2 * cs, collector.speed);
        Host.Wait(1.2f);
        Assert.Equal(ds, digger.speed);
        Assert.Equal(dig, digger.diggingSpeed);
        Assert.Equal(2 * cs, collector.speed);
        Host.Wait(1);
        Assert.Equal(cs, collector.speed);

        // A second boost while one runs, and workers hired during it: each ends at its own speed and deposit.
        float dep = collector.goldDepositMultiplier;
        foreach (var m in new[] { 2f, 3f })
        {
            DiggerManager.Instance.BoostDiggers(m, 1); DiggerManager.Instance.BoostDiggersDigging(m, 1);
            CollectorManager.Instance.BoostCollectors(m, 1); CollectorManager.Instance.BoostCollectorDeposit(m, 1);
        }
        var lateDigger = Object.Instantiate(CollectorBase.Instance.workers[0].prefab[0]).GetComponent<Digger>();
        var lateCollector = Object.Instantiate(CollectorBase.Instance.workers[1].prefab[0]).GetComponent<Collector>();
        Host.Wait(1.2f);
        foreach (var d in new[] { digger, lateDigger }) { Assert.Equal(ds, d.speed, 3); Assert.Equal(dig, d.diggingSpeed, 3); }
        foreach (var c in new[] { collector, lateCollector }) { Assert.Equal(cs, c.speed, 3); Assert.Equal(dep, c.goldDepositMultiplier, 3); }
    }

    // Issue 30: a right-click takes back one waiting worker of its type (none: no refund) for what was paid; an unaffordable click keeps its
    // discount; a digger digs at its diggingSpeed, upgraded or boosted; the scout's powers raise its reveal radius and
    // search interval; selecting a scout while another unit is selected keeps it selected.
    [Fact]
    public void WorkersAreTakenBackDiscountedDigAtTheirSpeedAndTheScoutKeepsItsPowersAndSelection()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var eco = EconomyManager.Instance;
        var workers = CollectorBase.Instance.workers;
        float gold = eco.GetMineralAmount("Gold");
        Host.Command("point WorkerButton(Clone) 1"); Host.Command("button 1");
        Assert.Equal(gold, eco.GetMineralAmount("Gold"));                     // no collector queued: nothing back
        Host.Command("click WorkerButton(Clone) 0"); Host.Wait(0.1f);          // a digger building
        Host.Command("click WorkerButton(Clone) 1");                           // a collector waiting
        Host.Command("point WorkerButton(Clone) 1"); Host.Command("button 1");
        Assert.Equal(gold - 5, eco.GetMineralAmount("Gold"));
        Host.Wait(2.5f);
        Assert.Single(Object.FindObjectsOfType<Digger>());                     // the digger still built
        Assert.Empty(Object.FindObjectsOfType<Collector>());
        CollectorBase.hasDiggerDiscount = 2;                                   // two diggers at half price, taken back
        Host.Command("click WorkerButton(Clone) 0"); Host.Wait(0.1f);
        Host.Command("click WorkerButton(Clone) 0");
        Host.Command("point WorkerButton(Clone) 0"); Host.Command("button 1");
        Assert.Equal(gold - 7.5f, eco.GetMineralAmount("Gold"));
        Host.Command("button 1");
        Assert.Equal(gold - 5, eco.GetMineralAmount("Gold"));

        eco.SpendMineral("Gold", eco.GetMineralAmount("Gold") - 2);
        CollectorBase.hasCollectorDiscount = 1;
        Host.Command("click WorkerButton(Clone) 1");                           // 2.5 at half price: refused
        Assert.Equal(1, CollectorBase.hasCollectorDiscount);

        var blocks = BlockManager.Instance.GetAllBlocks();
        Digger Worker() => Object.Instantiate(workers[0].prefab[0]).GetComponent<Digger>();
        void DigAt(Digger d, Block b) { d.CurrentBlock = b; d.transform.position = b.transform.position + new Vector3(0, 0, -1); }
        Digger upgraded = Worker(), boosted = Worker();
        upgraded.diggingSpeed = 2;                                             // what PowerDiggingSpeed does before Start
        Host.Wait(0);
        DiggerManager.Instance.BoostDiggersDigging(2, 10);
        Digger plain = Worker(), powered = Worker();
        Host.Wait(0);
        for (int i = 0; i < 4; i++) powered.PowerDiggingSpeed(1);              // its 20 % power, bought after it started
        DigAt(plain, blocks[0]); DigAt(boosted, blocks[4]); DigAt(upgraded, blocks[8]); DigAt(powered, blocks[6]);
        Host.Wait(1.1f);
        Assert.Equal(2, blocks[0].hitsToBreak);                                // one hit a second
        Assert.True(blocks[4].hitsToBreak < 2);
        Assert.True(blocks[8].hitsToBreak < 2);
        Assert.True(blocks[6].hitsToBreak < 2);

        var scout = Object.Instantiate(workers[3].prefab[0]).GetComponent<Scout>();
        var digger = Worker();
        Host.Wait(0);
        scout.IncreaseRevealDistance(2); scout.IncreaseTimeResounch(1);        // its tree's 20 % powers
        Assert.Equal(6f, scout.myRecealArea.maxRevealRadius, 3);
        Assert.Equal(2.4f, (float)Build.Get(scout, "timeBetweenBlockSearch"), 3);
        foreach (var (u, x) in new (UnitBase, float)[] { (digger, 3), (scout, 6) })
        {
            u.GetComponent<Pathfinding.AIPath>().canMove = false;
            u.transform.position = new Vector3(x, 0, -8);
            Host.Command($"mouse {x} 0.5 -8"); Host.Command("button 0");
        }
        Assert.Same(scout, MiningManager.selectedScout);
    }
}
