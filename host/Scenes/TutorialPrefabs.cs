// The tutorial's prefabs: the equipped power-up icon (PowerUpUIItem: its icon, timer fill and, as its last child, the
// highlighter the tutorial lights).
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Prefabs
{
    // A power-up's icon on the HUD: 0 icon, 1 timer fill (radial), 2 the highlighter (Setup takes the last child), off.
    public static PowerUpUIItem PowerUpItem => Once("powerupitem", () =>
    {
        var p = UIPrefab("PowerUpItem", typeof(PowerUpUIItem));
        var item = p.GetComponent<PowerUpUIItem>();
        Set(item, "icon", Img(p, "0", "Icon"));
        var fill = Img(p, "1", "TimerFill");
        fill.type = Image.Type.Filled;
        Set(item, "timerFill", fill);
        Img(p, "2", "Highlighter").enabled = false;
        return item;
    });
}
