// The start: plays Unity's part. Loads scene 0, runs the player loop at a fixed time step and reads typed
// commands on standard input as the player's input; prints the game's log and the screen's texts as they change.
using System;
using System.Collections.Generic;
using System.Globalization;
using GimmeInstancedHealthBars.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "sample") Host.StartSample();
        else Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Command(line)) break;
        }
        return 0;
    }
}

public static class Host
{
    public const string Help = "commands: wait <seconds> | key <KeyCode> | hold <KeyCode> | release <KeyCode> | mouse <x> <y> <z> | point <UI name> [<n>] | stick <x> <y> | pad <button> | camera | click [<UI name> [<n>]] | button <0|1|2> | scroll <delta> | set <UI name> <value> | cheat <SROptions method> | look <UI name> [<n>] | bars | quit";
    static readonly Dictionary<int, string> shown = new Dictionary<int, string>();
    public static Action<string> Out = Console.WriteLine;

    // Loads the given scene of the build's list (0, the main menu, is where the game starts).
    public static void Start(int scene = 0)
    {
        foreach (var l in Scenes.Layers) if (LayerMask.NameToLayer(l) < 0) LayerMask.RegisterLayer(l);
        Engine.RegisterScenes(Scenes.Names, Scenes.Build);
        Engine.LoadScene(scene);
        Frames(1);
    }

    // The health-bar library's sample scene, as its own build would open it.
    public static void StartSample()
    {
        Engine.BuildScene(SampleScene.Build);
        Frames(1);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.QuitRequested; i++)
        {
            Engine.Step();
            ShowTexts();
        }
    }

    public static void Wait(float seconds) => Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Engine.TimeStep)));

    // One typed command; false ends the run.
    public static bool Command(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "quit": return false;
            case "wait": Wait(F(1)); break;
            case "key": Press(Key(w[1])); break;
            case "hold": Input.SetKey(Key(w[1]), true); Frames(1); break;
            case "release": Input.SetKey(Key(w[1]), false); Frames(1); break;
            case "mouse": EventSystem.PointAt((GameObject)null); Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(F(1), F(2), F(3)))); Frames(1); break;
            case "point": EventSystem.PointAt(Ui(w[1], w.Length > 2 ? int.Parse(w[2]) : -1)); Frames(1); break;
            case "stick": EventSystem.PointAt((GameObject)null); (UnityEngine.InputSystem.Gamepad.current ?? UnityEngine.InputSystem.Gamepad.Connect()).SetStick("leftStick", new Vector2(F(1), F(2))); Frames(1); break;
            case "pad": { var g = UnityEngine.InputSystem.Gamepad.current ?? UnityEngine.InputSystem.Gamepad.Connect(); g.SetButton(w[1], true); Frames(1); g.SetButton(w[1], false); Frames(1); } break;
            case "camera": { var c = Camera.main; Out(string.Format(CultureInfo.InvariantCulture, "[camera] at ({0:0.#}, {1:0.#}, {2:0.#}) turned {3:0.#} {4} {5:0.#}", c.transform.position.x, c.transform.position.y, c.transform.position.z, c.transform.eulerAngles.y, c.orthographic ? "size" : "fov", c.orthographic ? c.orthographicSize : c.fieldOfView)); } break;
            case "click":
                if (w.Length > 1) { EventSystem.Click(Ui(w[1], w.Length > 2 ? int.Parse(w[2]) : -1)); Frames(1); }
                else MouseButton(0);
                break;
            case "button": if (EventSystem.PointedObject != null) EventSystem.Click(EventSystem.PointedObject, (PointerEventData.InputButton)int.Parse(w[1])); MouseButton(int.Parse(w[1])); break;
            case "cheat": foreach (var o in SRF.Service.SRServiceManager.GetService<SRDebugger.Internal.InternalOptionsRegistry>().Containers) o.GetType().GetMethod(w[1])?.Invoke(o, null); Frames(1); break;
            case "bars": ShowBars(); break;
            case "scroll": Input.SetScroll(F(1)); Frames(1); Input.SetScroll(0); break;
            case "look": { var g = Ui(w[1], w.Length > 2 ? int.Parse(w[2]) : -1); var s = g?.GetComponent<UnityEngine.UI.Slider>(); var d = g?.GetComponent<TMP_Dropdown>(); Out("[screen] " + w[1] + ": " + (s != null ? s.value.ToString(CultureInfo.InvariantCulture) : d != null && d.options.Count > 0 ? d.options[d.value].text : g?.GetComponent<UnityEngine.UI.Image>() is UnityEngine.UI.Image im ? im.fillAmount.ToString(CultureInfo.InvariantCulture) : "")); Frames(1); } break;
            case "set": { var g = Ui(w[1]); var s = g?.GetComponent<UnityEngine.UI.Slider>(); if (s != null) s.value = F(2); else if (g?.GetComponent<TMP_Dropdown>() is TMP_Dropdown d) d.value = (int)F(2); Frames(1); } break;
            default: Out(Help); break;
        }
        return !Engine.QuitRequested;
    }

    // What the instanced health bars drawn in the last frame show: each bar's health, transition and colour, from the
    // controller's GPU buffer, and where it stands.
    static void ShowBars()
    {
        foreach (var d in Graphics.drawCalls)
        {
            if (!(d.renderParams.matProps?.GetBuffer(ShaderConstants.GIHB_HEALTHBAR_DATA_ID) is ComputeBuffer buffer)) continue;
            var bars = new HealthbarGPUData[d.instanceCount];
            buffer.GetData(bars);
            Out("[bars] " + d.material.name + ": " + d.instanceCount);
            for (int i = 0; i < bars.Length; i++)
                Out(string.Format(CultureInfo.InvariantCulture, "[bar] {0} profile {1} health {2:0.##} transition {3:0.##} of {4} colour {5} at {6} scale {7}",
                    i, bars[i].profileID, bars[i].healthPercentage, bars[i].transitionPercentage, bars[i].maxHealth, (Color)bars[i].foregroundColor, d.matrices[i].GetColumn(3), d.matrices[i].lossyScale));
        }
    }

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    static void Press(KeyCode k)
    {
        Input.SetKey(k, true); Frames(1);
        Input.SetKey(k, false); Frames(1);
    }

    static void MouseButton(int b)
    {
        Input.SetMouseButton(b, true); Frames(1);
        Input.SetMouseButton(b, false); Frames(1);
    }

    // An active UI element by name; the last one made wins, as the one drawn on top (or the nth made, from 0, of those so named).
    static GameObject Ui(string name, int nth = -1)
    {
        GameObject found = null;
        int seen = 0;
        foreach (var t in UnityEngine.Object.FindObjectsOfType<RectTransform>())
            if (t.name == name && (nth < 0 || seen++ <= nth)) found = t.gameObject;
        if (found == null) Out("no UI element named " + name);
        return found;
    }

    // Prints each text on screen when it appears or changes.
    static void ShowTexts()
    {
        var seen = new HashSet<int>();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<TMP_Text>()) Show(t, t.text, seen);
        foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()) Show(t, t.text, seen);
        foreach (var id in new List<int>(shown.Keys)) if (!seen.Contains(id)) shown.Remove(id); // gone: shown again when it comes back
        ShowCursor();
    }

    // The pointer's look when the game sets another cursor: the name of CursorManager's cursor sprite of its colour, else the colour.
    static Texture2D cursorShown;
    static string cursorName;
    static void ShowCursor()
    {
        var tex = Cursor.currentTexture;
        if (tex == null || tex == cursorShown) return;
        cursorShown = tex;
        var c = tex.GetPixel(tex.width / 2, tex.height / 2);
        var name = c.ToString();
        if (CursorManager.Instance != null) foreach (var s in (List<Sprite>)Build.Get(CursorManager.Instance, "cursors")) if (s.texture.GetPixel(50, 50) == c) name = s.name;
        if (name != cursorName) Out("[cursor] " + (cursorName = name));
    }

    static void Show(Component c, string text, HashSet<int> seen)
    {
        if (string.IsNullOrEmpty(text) || !c.gameObject.activeInHierarchy) return;
        int id = c.GetInstanceID();
        seen.Add(id);
        if (shown.TryGetValue(id, out var old) && old == text) return;
        shown[id] = text;
        Out("[screen] " + (c.transform.parent != null ? c.transform.parent.name + "/" : "") + c.name + ": " + text);
    }
}
