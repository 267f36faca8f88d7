/*
 * Tests the instanced healthbar controller in two ways. The first two tests play scripted game
 * runs and read the printed "[bars]" and "[bar]" listings. The other tests build a bare scene with
 * one controller through Scene, attach bars with Add, then step frames and read back the buffer of
 * the controller's draw call through Drawn. Scene must run first in each of these tests because it
 * sets the static controller that Add and Drawn use.
 */
using System;
using System.Linq;
using GimmeInstancedHealthBars.Runtime;
using UnityEngine;
using Xunit;

public class JobHealthbarTests
{
    [Fact]
    public void SampleDrawsItsCubesBarsAndMovesThemWithTransitions()
    {
        var output = HostRun.PlayArgs(HostRun.NewDataDir(), "sample", "bars", "wait 1", "bars");
        Assert.Contains("[bars] Green: 6", output);
        // The output holds two "Green: 6" listings, one before and one after the one-second wait;
        // chaining After keeps only the text past the second.
        var later = output.After("[bars] Green: 6").After("[bars] Green: 6");
        Assert.Contains("[bar] 5 profile", later);
        Assert.DoesNotContain("health 0.22 transition 0.22", later);
    }

    // The next level: a cannon and an archer hurt the first wave (a transition), the blacksmith's repair overrides the
    // AngryEnemies' armour-bar scale, and the dead enemies' bars are removed.
    [Fact]
    public void ALevelsEnemyBarsAreAddedHurtOverriddenAndRemoved()
    {
        var o = HostRun.PlayArgs(HostRun.NewDataDir(), "4", "wait 61", "key Alpha2", "mouse -3 0 12", "click", "key Alpha3", "mouse 0 0 12", "click",
            "wait 1", "click StartCombat(Clone)", "wait 9", "bars", "wait 2", "bars", "wait 12", "bars");
        var hurt = o.After("[bars] Health: 4");
        // Cutting the text at "[bars] Armor" limits the match to the Health listing, where a bar
        // of maximum 40 has a transition in progress.
        Assert.Matches(@"\[bar\] \d profile 0 health 0\.\d+ transition 0\.\d+ of 40", hurt.Substring(0, hurt.IndexOf("[bars] Armor")));
        var repaired = hurt.After("[bars] Health: 4").After("[bars] Armor: 3");
        Assert.Matches(@"of 10 colour .* scale \(0\.04, 0\.00, 0\.04\)", repaired);
        var cleared = repaired.After("[bars] Health: 1");
        Assert.Contains("[bars] Armor: 0", cleared);
        Assert.DoesNotContain("[exception]", o);
    }

    /// <summary>
    /// Set inside Scene's build callback and read by Add and Drawn.
    /// </summary>
    static HealthbarController controller;

    static Transform[] Scene(int bars)
    {
        // Each scene gets its own fresh data directory before the engine is reset.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostRun.NewDataDir());
        Engine.Reset();
        Engine.BuildScene(() =>
        {
            var cam = Common.CameraAndEvents(false);
            controller = Common.HealthBars(new GameObject("Healthbars"), cam.GetComponent<Camera>(), "Green", Color.green);
        });
        // One step runs the built scene before any bar is attached.
        Engine.Step();
        // For example, bars = 3 places Unit0, Unit1 and Unit2 at x = 0, 10 and 20.
        return Enumerable.Range(0, bars).Select(i => new GameObject("Unit" + i) { transform = { position = new Vector3(i * 10, 0, 0) } }.transform).ToArray();
    }

    static HealthbarData Add(Transform t, float health)
    {
        // With maxHealth 100, a health of 30 gives a percentage of 0.3; the upward offset puts the
        // bar one unit above its object.
        var data = new HealthbarData { attachedObject = t, currentHealth = health, maxHealth = 100, offset = Vector3.up };
        // The call takes data by ref, so the returned copy holds whatever the controller wrote
        // into it, such as the identifier checked later.
        controller.AddHealthbar(ref data);
        return data;
    }

    // The bars the last frame drew, as the GPU buffer holds them, with where each stands.
    static (HealthbarGPUData bar, Vector3 at)[] Drawn()
    {
        Engine.Step(2);
        // Single fails unless exactly one draw call used the healthbar material.
        var d = Graphics.drawCalls.Single(c => c.material == controller.healthbarMaterial);
        var bars = new HealthbarGPUData[d.instanceCount];
        ((ComputeBuffer)d.renderParams.matProps.GetBuffer(ShaderConstants.GIHB_HEALTHBAR_DATA_ID)).GetData(bars);
        // Column 3 of each instance matrix is its translation, that is, where the bar stands.
        return bars.Select((b, i) => (b, (Vector3)d.matrices[i].GetColumn(3))).ToArray();
    }

    [Fact]
    public void AddedBarsStandOverTheirObjectsWithTheirHealth()
    {
        var units = Scene(2);
        Add(units[0], 30);
        Add(units[1], 80);
        var drawn = Drawn();
        Assert.Equal(2, drawn.Length);
        Assert.Equal(0.3f, drawn[0].bar.healthPercentage, 3);
        Assert.Equal(0.8f, drawn[1].bar.healthPercentage, 3);
        // Unit1 sits at (10, 0, 0), and the offset raises its bar to y = 1.
        Assert.Equal(new Vector3(10, 1, 0), drawn[1].at);
        units[1].position = new Vector3(0, 0, 5);
        Assert.Equal(new Vector3(0, 1, 5), Drawn()[1].at);
    }

    [Fact]
    public void AnUpdateWithATransitionAndOverridesReachTheBuffer()
    {
        var units = Scene(1);
        var data = Add(units[0], 100);
        data.CreateSimpleTransition(100, 40);
        data.currentHealth = 40;
        data.OverrideForegroundColor(Color.blue);
        controller.UpdateHealthbar(data);
        var bar = Drawn()[0].bar;
        // During a transition from 100 to 40, the bar keeps showing full health while the
        // transition percentage holds the 0.4 destination.
        Assert.Equal(1f, bar.healthPercentage, 3);
        Assert.Equal(0.4f, bar.transitionPercentage, 3);
        Assert.True(bar.transitionTimes.y > bar.transitionTimes.x);
        Assert.Equal((Vector4)Color.blue, bar.foregroundColor);
        data.ClearForegroundColor();
        controller.UpdateHealthbar(data);
        Assert.Equal((Vector4)Color.green, Drawn()[0].bar.foregroundColor);
        // once the transition has ended an update shows the destination, not the old start again
        Engine.RunFor(1.5f);
        controller.UpdateHealthbar(data);
        Assert.Equal(0.4f, Drawn()[0].bar.healthPercentage, 3);
    }

    [Fact]
    public void RemovingABarMovesTheLastIntoItsPlaceAndKeepsItsIdentifier()
    {
        var units = Scene(3);
        var a = Add(units[0], 10);
        Add(units[1], 20);
        var c = Add(units[2], 30);
        Assert.True(controller.RemoveHealthbar(a));
        // Removing the bar in slot 0 moves the last bar, c, into that slot, so c's identifier
        // becomes 0.
        Assert.Equal(0, c.GetIdentifier().id);
        var drawn = Drawn();
        // The buffer order is now c (0.3), then b (0.2).
        Assert.Equal(new[] { 0.3f, 0.2f }, drawn.Select(d => (float)Math.Round(d.bar.healthPercentage, 3)));
        c.currentHealth = 90;
        controller.UpdateHealthbar(c);
        Assert.Equal(0.9f, Drawn()[0].bar.healthPercentage, 3);
        // Slot 0 now follows units[2], which stands at x = 20.
        Assert.Equal(new Vector3(20, 1, 0), Drawn()[0].at);
    }

    // Updates before the next transfer: a bar hit twice shows its newest health; the two last bars removed in one frame
    // commit only the span the transfer mapped.
    [Fact]
    public void UpdatesBeforeATransferKeepTheNewestDataAndCommitTheMappedSpan()
    {
        var units = Scene(3);
        var a = Add(units[0], 100);
        var b = Add(units[1], 100);
        var c = Add(units[2], 100);
        // Transfers the three new bars first, so the updates that follow change bars already on
        // the GPU.
        Drawn();
        a.currentHealth = 60;
        controller.UpdateHealthbar(a);
        a.currentHealth = 20;
        controller.UpdateHealthbar(a);
        // Two updates in one frame: the later health, 20, is the one drawn.
        Assert.Equal(0.2f, Drawn()[0].bar.healthPercentage, 3);
        controller.RemoveHealthbar(c);
        controller.RemoveHealthbar(b);
        Assert.Single(Drawn());
        // a bar removed after the controller's Update, in the same frame, is not drawn from the old count
        Add(units[1], 100);
        Drawn();
        // This bar is removed later in the same frame by RemoveInUpdate, leaving a and the bar on
        // units[1] to be drawn.
        units[0].gameObject.AddComponent<RemoveInUpdate>().bar = Add(units[2], 100);
        Engine.Step();
        Assert.Equal(2, Graphics.drawCalls.Single(d => d.material == controller.healthbarMaterial && d.frame == Time.frameCount).instanceCount);
        a.currentHealth = 50;
        controller.UpdateHealthbar(a);
        Assert.Equal(0.5f, Drawn()[0].bar.healthPercentage, 3);
    }
}

// Removes its bar in its own Update, which runs after the controller's.
public class RemoveInUpdate : MonoBehaviour
{
    public HealthbarData bar;
    /// <summary>
    /// Clearing bar after the removal makes it happen once only.
    /// </summary>
    void Update() { if (bar != null) { FindObjectOfType<HealthbarController>().RemoveHealthbar(bar); bar = null; } }
}
