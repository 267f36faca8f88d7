using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class JobCameraTests
{
    static void Cmd(params string[] commands) { foreach (var c in commands) Host.Command(c); }

    static Color CursorColour() { var t = Cursor.currentTexture; return t.GetPixel(t.width / 2, t.height / 2); }

    // From the menu (the tutorial first, then the level): the keys and the wheel move, turn and zoom the camera; a tower
    // button's tooltip shows; the cursor changes over a worker; in the Preparing phase the gamepad's B opens build mode,
    // the stick picks the next tower (the canon, 20 gold), X takes it and A builds it where the gamepad cursor aims.
    [Fact]
    public void PlayerMovesCameraSeesTooltipAndCursorAndBuildsWithGamepad()
    {
        var dir = HostRun.NewDataDir();
        HostRun.Play(dir, "click Start", "wait 6");
        var o = HostRun.Play(dir, "click Start", "wait 6", "camera", "hold W", "wait 1", "release W", "hold E", "wait 0.5", "release E",
            "scroll 20", "camera", "point TowerButton(Clone) 0", "wait 1",
            "click WorkerButton(Clone) 0", "wait 3", "mouse -0.1 0.5 -1.9", "wait 0.5", "cheat SwitchPhase",
            "stick 0 0.3", "stick 0 0", "pad buttonEast", "stick 1 0", "stick 0 0", "pad buttonWest", "pad buttonSouth", "wait 1").Replace("\r", "");
        var level = o.After("Level_Test_01");
        Assert.Contains("[camera] at (-17.6, 20, -13.3) turned 26 fov 50", level.After("[camera] at (0, 20, -15) turned 0 fov 60"));
        Assert.Contains("tooltipPrefab(Clone)/bodyText: Towers/junkTower GamePlay/tower", level);
        Assert.Contains("[cursor] Cursor\n", level.After("GoldText: 45").After("[cursor] CursorInteract"));
        var built = level.After("BuildPrompt: To Exit Build Mode Click On B").After("Next Tower: 1");
        Assert.Contains("Event Recorded: Towers", built);
        Assert.Contains("GoldText: 25", built);
        Assert.DoesNotContain("xception", o);
    }

    // The wheel zooms within the limits of either projection; Q/E turn round the ground point under the view's centre;
    // W pans along world -X whatever the turn.
    [Fact]
    public void CameraZoomIsClampedTurnKeepsPivotAndPanIgnoresTurn()
    {
        InProcess.Load(2);
        var cam = Camera.main;
        Cmd("scroll 1000"); Assert.Equal(15f, cam.fieldOfView);
        Cmd("scroll -1000"); Assert.Equal(90f, cam.fieldOfView);
        cam.orthographic = true;
        Cmd("scroll 1000"); Assert.Equal(5f, cam.orthographicSize);
        Cmd("scroll -1000"); Assert.Equal(20f, cam.orthographicSize);
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        new Plane(Vector3.up, Vector3.zero).Raycast(cam.ScreenPointToRay(centre), out float d);
        Cmd("hold E", "wait 1", "release E");
        Assert.InRange(cam.transform.eulerAngles.y, 49f, 52f);
        new Plane(Vector3.up, Vector3.zero).Raycast(cam.ScreenPointToRay(centre), out float d2);
        Assert.Equal(d, d2, 2);
        var before = cam.transform.position;
        Cmd("hold W", "wait 1", "release W");
        Assert.True(cam.transform.position.x < before.x - 2);
        Assert.Equal(before.z, cam.transform.position.z, 2);
    }

    // The default cursor while mining, the aim in combat (the cursor it replaces freed), back at its size after a shot's
    // shake; a kill by the player flashes it red and it comes back; a tower's kill doesn't.
    [Fact]
    public void CursorAimsInCombatAndFlashesOnlyOnThePlayersKill()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        Assert.Equal(Color.white, CursorColour());
        var mining = Cursor.currentTexture;
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Defending);
        Host.Wait(0.1f);
        var aim = new Color(1, 1, 0);
        Assert.Equal(aim, CursorColour());
        Assert.True(mining == null);
        Cmd("mouse 0 0 5", "click", "wait 0.3");                         // a shot shakes the aim
        Assert.Equal(CursorManager.Instance.cursorSize, Cursor.currentTexture.width);
        EnemyBase[] e;
        for (int i = 0; (e = Object.FindObjectsOfType<EnemyBase>()).Length < 3 && i < 40; i++) Host.Wait(0.5f);   // the wave's goblins
        EnemyBase a = e[0], b = e[1];
        Host.Wait(0.1f);
        a.TakeDamage(1e6f, 0, a.transform.position, Vector3.forward, 0, ObjectPlacer.Instance.towerPrefabs[0]);
        Host.Wait(0.04f);
        Assert.Equal(aim, CursorColour());
        b.TakeDamage(1e6f, 0, b.transform.position, Vector3.forward, 0);
        Host.Wait(0.04f);
        Assert.Equal(Color.red, CursorColour());
        Host.Wait(0.5f);
        Assert.Equal(PhaseManager.Phase.Defending, PhaseManager.Instance.currentPhase);
        Assert.Equal(aim, CursorColour());
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Mining);
        Assert.Equal(Color.white, CursorColour());
    }

    // A target behind the camera, off to its right: the level's edge arrow sits right of the screen's centre and points
    // right, and a tutorial arrow pointer pins its arrow on that side too.
    [Fact]
    public void EdgeArrowsPointToTheSideOfATargetBehindTheCamera()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var cam = Camera.main.transform;
        var target = new GameObject("Target").transform;
        target.position = cam.position - cam.forward * 5 + cam.right * 3;
        var edge = UIManager.gameArrowIndicator;
        var canvas = (RectTransform)edge.canvas.transform;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas, new Vector2(Screen.width / 2f, Screen.height / 2f), null, out var centre);
        edge.EnableTheIndicator(target);
        var pointer = new GameObject("TutorialArrow").AddComponent<TutorialArrowPointer>();
        pointer.arrowUI = (RectTransform)new GameObject("Arrow", typeof(RectTransform)).transform;
        pointer.arrowUI.SetParent(canvas, false);
        pointer.canvasRect = canvas; pointer.target = target;
        Host.Wait(2);
        Assert.True(edge.arrowRT.localPosition.x > centre.x + 100, edge.arrowRT.localPosition.ToString());
        Assert.Equal(centre.y, edge.arrowRT.localPosition.y, 1);
        Assert.Equal(270, edge.arrowRT.eulerAngles.z, 1);
        Assert.True(pointer.arrowUI.anchoredPosition.x > centre.x + 100, pointer.arrowUI.anchoredPosition.ToString());
    }

    // The stick switches to the gamepad cursor and the mouse back; B in the base area (mining) only freezes the player,
    // in the build area (Preparing) it opens build mode; the stick steps one tower a push, wrapping round, not again
    // within 0.3 s.
    [Fact]
    public void GamepadBuildModeFollowsTheAreaAndStepsTowersOncePerPush()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var pad = JoystickAimingCursor.instance;
        var build = Object.FindObjectOfType<JoystickBuildManager>();
        var prompt = pad.buildPromptText.GetComponent<TMPro.TextMeshProUGUI>();
        try
        {
            Cmd("stick 0 0.3", "stick 0 0");
            Assert.True(pad.IsUsingJoystick());
            Assert.True(pad.customCursor.gameObject.activeSelf);
            Cmd("pad buttonEast");
            Assert.True(build.isJoystickBuildMode);
            Assert.Equal(0, PlayerController.Instance.moveSpeed);
            Assert.False(UIManager.Instance.IsBuildMode());
            Assert.Equal("To Exit Build Mode Click On A", prompt.text);
            Cmd("pad buttonEast");
            Assert.False(build.isJoystickBuildMode);
            Assert.Equal(2.5f, PlayerController.Instance.moveSpeed);

            PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
            Cmd("pad buttonEast");
            Assert.True(UIManager.Instance.IsBuildMode());
            Assert.Equal("To Exit Build Mode Click On B", prompt.text);
            int last = ObjectPlacer.Instance.towerPrefabs.Count - 1;
            Cmd("stick -1 0", "stick 0 0", "stick -1 0", "stick 0 0");
            Assert.Equal(last, build.currentSelectedTower);
            Cmd("wait 0.3", "stick -1 0", "stick 0 0");
            Assert.Equal(last - 1, build.currentSelectedTower);
            Assert.Equal(last - 1, ObjectPlacer.Instance.currentObjectIndex);

            Cmd("mouse 0 0 5");
            Assert.False(pad.IsUsingJoystick());
            Assert.False(pad.customCursor.gameObject.activeSelf);
        }
        finally { Gamepad.Disconnect(); }
    }

    // A tooltip waits for its delay: leaving sooner shows none; once shown, a phase change fades it out.
    [Fact]
    public void TooltipWaitsItsDelayAndHidesOnPhaseChange()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        Cmd("point TowerButton(Clone) 0", "mouse 0 0 0", "wait 0.5");
        Assert.Null(Build.Get(TooltipManager.Instance, "activeTooltip") as TooltipUI);
        Cmd("point TowerButton(Clone) 0", "wait 0.3");
        var tip = (TooltipUI)Build.Get(TooltipManager.Instance, "activeTooltip");
        Assert.True(tip.gameObject.activeSelf);
        Assert.StartsWith("Towers/junkTower", tip.bodyText.text);
        PhaseManager.Instance.SwitchPhase(PhaseManager.Phase.Preparing);
        Host.Wait(0.3f);
        Assert.False(tip.gameObject.activeSelf);
    }

    // A right click on a worker card (RightClickButton) takes a queued worker back and refunds it; a left click on it queues one.
    [Fact]
    public void RightClickOnWorkerCardDequeuesLeftClickQueues()
    {
        InProcess.Load(2);
        Host.Wait(0.5f);
        var eco = EconomyManager.Instance;
        Cmd("point WorkerButton(Clone) 0", "button 0", "button 0");
        Assert.Equal(40, eco.GetMineralAmount("Gold"));
        Cmd("button 1");
        Assert.Equal(45, eco.GetMineralAmount("Gold"));
    }
}
