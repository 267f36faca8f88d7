// Stand-in for UnityEngine.UI's Dropdown (Unity engine, not available here): the game only looks the component up
// (cursorController); its option behaviour stands in TMPro's TMP_Dropdown, the one the game's menus use.
namespace UnityEngine.UI
{
    public class Dropdown : Selectable { }
}
