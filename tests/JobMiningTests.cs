using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class JobMiningTests
{
    readonly ITestOutputHelper o;
    public JobMiningTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Debug()
    {
        InProcess.Load(2);
        Host.Wait(1);
        var bs = BlockManager.Instance.GetAllBlocks();
        foreach (var b in bs.Take(12)) o.WriteLine(b.name + " " + b.transform.position + " " + b.mineral + " " + b.trap + " n" + b.Neighbors.Count + " layer" + b.gameObject.layer + " " + b.GetComponent<BoxCollider>().size);
        o.WriteLine("traps: " + string.Join(",", bs.Where(b => b.trap != Block.TrapType.None).Select(b => b.name + ":" + b.trap)));
        o.WriteLine("minerals: " + string.Join(",", bs.Where(b => b.mineral != Block.MineralType.None).Select(b => b.name + ":" + b.mineral + "x" + b.numberToSpawn)));
        Host.Command("mouse -5 0.5 -14");
        o.WriteLine("mouse " + Input.mousePosition + " ray " + Camera.main.ScreenPointToRay(Input.mousePosition).direction);
        bool hit = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var h);
        o.WriteLine("hit " + hit + " " + (hit ? h.collider.name : ""));
        Host.Command("click");
        o.WriteLine("trees " + MiningManager.Instance.AllTrees.Count);
        Host.Command("click WorkerButton(Clone) 0");
        Host.Command("click WorkerButton(Clone) 1");
        for (int i = 0; i < 12; i++)
        {
            Host.Wait(2);
            var d = Object.FindObjectOfType<Digger>();
            var c = Object.FindObjectOfType<Collector>();
            o.WriteLine(Time.time + " digger " + (d == null ? "-" : d.transform.position + " blk " + (d.CurrentBlock ? d.CurrentBlock.name : "-") + " tree " + (d.CurrentTree != null) + " anim " + d.animator.currentClip?.name + " hits " + bs[0].hitsToBreak) + " phase " + PhaseManager.Instance.currentPhase
              + " coll " + (c == null ? "-" : c.transform.position.ToString()) + " gold " + EconomyManager.Instance.GetMineralAmount("Gold"));
        }
    }
}
